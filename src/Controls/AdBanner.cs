/*
 * A Xamarin.Forms view that carries only an ad size choice and an ad name; its constructor makes
 * the background transparent.
 */
using Xamarin.Forms;

namespace FendeLor.Controls
{
    public class AdBanner : View
    {

        public enum Sizes
        {
            Standardbanner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBannerPortrait
        }
        public Sizes Size { get; set; }
        public string AdName { get; set; }
        public AdBanner()
        {
            this.BackgroundColor = Color.Transparent;
        }
    }
}
