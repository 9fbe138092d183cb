// Stand-in for the Octane.Xamarin.Forms.VideoPlayer package: no video can be decoded or shown
// here, so the player holds its source and reports the end of playback when told it has ended.
using System;
using System.Reflection;
using Octane.Xamarin.Forms.VideoPlayer.Events;

namespace Octane.Xamarin.Forms.VideoPlayer
{
    public class VideoSource
    {
        public string Name { get; private set; }

        public static VideoSource FromResource(string name, Assembly assembly) => new VideoSource { Name = name };
    }

    public class VideoPlayer : global::Xamarin.Forms.View
    {
        public bool AutoPlay { get; set; }
        public VideoSource Source { get; set; }

        public event EventHandler<VideoPlayerEventArgs> Completed;

        /// <summary>Nothing plays here, so there is nothing to pause.</summary>
        public void Pause()
        {
        }

        /// <summary>Raises Completed, as the end of playback would.</summary>
        public void SendCompleted()
        {
            Completed?.Invoke(this, new VideoPlayerEventArgs());
        }
    }
}

namespace Octane.Xamarin.Forms.VideoPlayer.Events
{
    public class VideoPlayerEventArgs : EventArgs
    {
    }
}
