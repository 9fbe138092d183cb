/*
 * Backs the detail page for the item held in GlobalProperties.BearSelected. It copies that item's
 * image URL, name and description into bindable properties, and it offers the same ATM-map and
 * notifications commands as the other detail pages, each preceded by a "HomePage Buttons"
 * analytics event.
 */
using System.Collections.Generic;
using FendeLor.Helpers;
using FendeLor.Views;
using Microsoft.AppCenter.Analytics;
using MvvmHelpers;
using Xamarin.Forms;

namespace FendeLor.ViewModels
{
    public class BearOFairDetailsPageViewModel : BaseViewModel
    {
        string boothHeaderImage;

        public string BoothHeaderImage
        {
            get { return boothHeaderImage; }
            set
            {
                SetProperty(ref boothHeaderImage, value);
            }
        }

        string description;

        public string Description
        {
            get { return description; }
            set
            {
                SetProperty(ref description, value);
            }
        }



        string boothName;

        public string BoothName
        {
            get { return boothName; }
            set
            {
                SetProperty(ref boothName, value);
            }
        }

        /// <summary>
        /// Copies the values only once. BearSelected must be set before this view model is created,
        /// and later changes to it are not shown.
        /// </summary>
        public BearOFairDetailsPageViewModel()
        {
            BoothHeaderImage = GlobalProperties.BearSelected.ImageUrl;
            BoothName = GlobalProperties.BearSelected.Name;
            Description = GlobalProperties.BearSelected.Description;
        }

        public Command FindAtmCmd
        {
            get
            {
                return new Command(() =>
                {
                    SendAnalyticsOut("ATM Map");

                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new Views.MapsViews.AtmMapView());
                });
            }
        }

        /// <summary>
        /// A new Command is built on every read. The label passed to SendAnalyticsOut is what
        /// separates this tap from the ATM tap in analytics.
        /// </summary>
        public Command MessagesCmd
        {
            get
            {
                return new Command(() =>
                {
                    SendAnalyticsOut("Notifications Page Clicked");
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new NotificationsListView());
                });
            }
        }

        /// <summary>
        /// Builds a property dictionary with the single key "Selected".
        /// </summary>
        private void SendAnalyticsOut(string buttonClicked)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>
            {
                { "Selected", buttonClicked }
            };

            Analytics.TrackEvent("HomePage Buttons", properties);
        }
    }
}
