/*
 * Backs the info page. It shows the installed app version and pushes the history, lodging and
 * contact pages. Another command opens the store listing for the current platform in the browser.
 * The ATM and notifications commands log a "HomePage Buttons" analytics event before they
 * navigate.
 */
using System;
using System.Collections.Generic;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Essentials;
using FendeLor.Views;
using FendeLor.Views.InformationViews;
using FendeLor.Views.MapsViews;
using Microsoft.AppCenter.Analytics;

namespace FendeLor.ViewModels
{
    public class InfoPageViewModel : BaseViewModel
    {
        string _versionLabel;


        public string VersionLabelTxt
        {
            get => _versionLabel;
            set => SetProperty(ref _versionLabel, value);

        }

        public InfoPageViewModel()
        {
            // VersionTracking from Xamarin.Essentials gives the version of the running build.
            VersionLabelTxt = VersionTracking.CurrentVersion;
        }

        public Command HowItBeganClicked =>
        new Command(async () =>
        {
            await Application.Current.MainPage.Navigation.PushAsync(new HowItBeganView());
        });

        public Command LodgingClicked =>
             new Command(async () =>
             {
                 await Application.Current.MainPage.Navigation.PushAsync(new LodgingView());
             });

        public Command ContactUsClicked =>
            new Command(async () =>
            {
                await Application.Current.MainPage.Navigation.PushAsync(new ContacUsView());
            });

        public Command DownloadVisitPikeClicked =>
            new Command(async () =>
            {
                // The iOS store link is the default and only Android replaces it, so any other
                // platform also gets the iOS link.
                Uri uri = new Uri("https://itunes.apple.com/us/app/visit-town/id0000000000?mt=8");

                if (Device.RuntimePlatform == Device.Android)
                {
                    uri = new Uri("https://play.google.com/store/apps/details?id=com.example.VisitTown");
                }


                // SystemPreferred opens the link in the platform's in-app browser view, so the
                // user does not leave the app.
                await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

            });

        /// <summary>
        /// Builds a new Command on each read. The push is not awaited.
        /// </summary>
        public Command FindAtmCmd =>
            new Command(() =>
            {
                SendAnalyticsOut("ATM Map");
                Application.Current.MainPage.Navigation.PushAsync(new AtmMapView());
            });

        public Command MessagesCmd =>
                      new Command(() =>
                      {
                          SendAnalyticsOut("Notifications Page Clicked");
                          Application.Current.MainPage.Navigation.PushAsync(new NotificationsListView());
                      });

        /// <summary>
        /// Sends the same "HomePage Buttons" event as the home page does, so these clicks are
        /// counted together with the home page's clicks.
        /// </summary>
        void SendAnalyticsOut(string buttonClicked)
        {
            var analyticsClicked = new Dictionary<string, string>
                {
                    { "Selected", buttonClicked },
                };
            Analytics.TrackEvent("HomePage Buttons", analyticsClicked);
        }
    }
}
