/*
 * Navigation commands for the maps menu: each command pushes one page onto the main page's
 * navigation stack. Two of them, for the ATM map and notifications, also record an App Center
 * analytics event with the chosen button before navigating.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MvvmHelpers;
using FendeLor.Views;
using FendeLor.Views.MapsViews;
using Microsoft.AppCenter.Analytics;

[assembly: Dependency(typeof(FendeLor.ViewModels.MapsPageViewModel))]
namespace FendeLor.ViewModels
{
    public class MapsPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Each property read creates a new Command; the lambda awaits the page push.
        /// </summary>
        public Command restroomsClicked
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new RestRoomMapView());
                });
            }
        }

        public Command BearsClicked
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new BearsMapView());
                });
            }
        }

        public Command TrollyStopClicked
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new TrollyStopsPage());
                });
            }
        }

        public Command FindATMClicked
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new AtmMapView());
                });
            }
        }



        /// <summary>
        /// Unlike FindATMClicked, this command also sends an analytics event, and the push is not
        /// awaited.
        /// </summary>
        public Command FindAtmCmd => new Command(() =>
        {
            SendAnalyticsOut("ATM Map");
            Application.Current.MainPage.Navigation.PushAsync(new AtmMapView());
        }
    );


        public Command MessagesCmd => new Command(() =>
        {
            SendAnalyticsOut("Notifications Page Clicked");
            Application.Current.MainPage.Navigation.PushAsync(new NotificationsListView());
        }
    );


        private void SendAnalyticsOut(string buttonClicked)
        {
            // All buttons share one event name; the clicked button is told apart by the Selected
            // property, for example "ATM Map".
            Analytics.TrackEvent("HomePage Buttons", new Dictionary<string, string>
             {
                  {"Selected",buttonClicked}
             });
        }

    }
}
