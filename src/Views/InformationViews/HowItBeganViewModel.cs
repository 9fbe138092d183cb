using MvvmHelpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FendeLor.Views.InformationViews
{
    /// <summary>
    /// The story page's link opens its source page, passed as the command parameter.
    /// </summary>
    public class HowItBeganViewModel : BaseViewModel
    {
        public Command ClickCommand =>
            new Command<string>(async (url) =>
            {
                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
            });
    }
}
