// Stand-in for the ImageCircle.Forms.Plugin package: an Image, whose round clipping is left to a
// renderer that can't be had here.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
