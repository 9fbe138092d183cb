// Stand-in for the Xamarin.Forms.PancakeView package: a ContentView with rounded corners, whose
// drawing is left to a renderer that can't be had here.
namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
        public CornerRadius CornerRadius { get; set; }
    }
}
