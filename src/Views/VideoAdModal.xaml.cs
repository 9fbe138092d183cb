/*
 * Plays a bundled video ad in a modal page, choosing the clip by a string key and logging an
 * analytics event for the two known keys. The exit button starts disabled and black, then turns
 * enabled and white after five seconds. The page closes either from the exit button, which pauses
 * playback first, or when the video finishes. Both paths pop the top modal from the app's main
 * page and ignore any exception.
 */
using Microsoft.AppCenter.Analytics;
using Octane.Xamarin.Forms.VideoPlayer.Events;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoAdModal : ContentPage
    {
        public VideoAdModal(String AdType)
        {
            InitializeComponent();
            ExitButton.IsEnabled=false;
            ExitButton.TextColor = Color.Black;
            
            // An unrecognised or null key falls back to the second clip and logs no event.
            switch (AdType)
            {
                case "FoodVideoAd":
                    VideoPlayer.Source = Octane.Xamarin.Forms.VideoPlayer.VideoSource.FromResource("TestVideoTwo.mp4", null);
                    Analytics.TrackEvent("Food Video Played");
                    break;

                case "FoodVideoAd2":
                    VideoPlayer.Source = Octane.Xamarin.Forms.VideoPlayer.VideoSource.FromResource("TestVideoONe.mp4", null);
                    Analytics.TrackEvent("Food Video2 Played");
                    break;

                default:
                    VideoPlayer.Source = Octane.Xamarin.Forms.VideoPlayer.VideoSource.FromResource("TestVideoONe.mp4", null);
                    break;
            }
            // Called without await, so the constructor returns at once and the button unlocks
            // about five seconds later.
            ShowCloseButton();
        }
        public async Task ShowCloseButton()
        {
            await Task.Delay(5000);
            ExitButton.IsEnabled = true;
            ExitButton.TextColor = Color.White;
        }

        public async void Handle_Clicked(object sender, EventArgs e)
        {
            try { 
            // Playback is paused before the page is removed.
            VideoPlayer.Pause();
            await Application.Current.MainPage.Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Closes the modal on its own when playback ends, even before the exit button unlocks.
        /// </summary>
        public async void Handle_Completed(object sender, VideoPlayerEventArgs e)
        {
            try { 

            await Application.Current.MainPage.Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
        }
}
}
