/*
 * Shows a full-page image ad chosen by an ad-type key and logs an analytics event for each known
 * key. The close button stays disabled for the first three seconds. Tapping one of two images
 * opens a web page, and closing pops the top modal page.
 */
using MonkeyCache.SQLite;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageAdModal : ContentPage
    {
        public ImageAdModal(string AdType)
        {
            InitializeComponent();

            // Starts disabled with black text; ShowCloseButton later enables it and turns the text
            // white.
            ExitButton.IsEnabled = false;
            ExitButton.TextColor = Color.Black;
            ShowCloseButton();

            // Any unknown key, including null, gets the default image and logs no event.
            switch (AdType)
            {
                case "ArtsVideoAd":
                    ImageAd.Source = "UpsAdImage.png";
                    Analytics.TrackEvent("Harbor Print Image Displayed");
                    break;
                case "EventsVideoAd":
                    ImageAd.Source = "AppWirelessImage.png";
                    Analytics.TrackEvent("Ridge Mobile Image Displayed");
                    break;
                case "FoodVideoAd":
                    ImageAd.Source = "hbad.png";
                    Analytics.TrackEvent("Copper Kettle Image Displayed");
                    break;
                default:
                    ImageAd.Source = "MelveTiaPopUpImage.png";
                    break;
            }

        }

        public async void Handle_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Pops from the main page's modal stack, so this page must be the topmost modal.
                await (Application.Current.MainPage).Navigation.PopModalAsync();
            }
            catch (Exception)
            {

            }
        }

        public async Task ShowCloseButton()
        {
            // The delay is 3000 ms, which is three seconds.
            await Task.Delay(3000);
            ExitButton.IsEnabled = true;
            ExitButton.TextColor = Color.White;

        }

        public void OnImageTap(object sender, EventArgs e)
        {
            try
            {
                var ImageHit = sender as Image;
                // A file image source turns into text as "File: " plus its file name, so these
                // checks match the sources set in the constructor. Taps on the other two images do
                // nothing.
                string AdClicked = ImageHit.Source.ToString();

                if (AdClicked == "File: UpsAdImage.png")
                {
                    Analytics.TrackEvent("Harbor Print Image Clicked");
                    Device.OpenUri(new Uri("https://harborprint.example/"));
                }
                else if (AdClicked == "File: AppWirelessImage.png")
                {
                    Analytics.TrackEvent("Ridge Mobile Clicked");
                    Device.OpenUri(new Uri("http://ridgemobile.example/"));
                }

            }
            catch (Exception)
            {
            }
        }
    }
}
