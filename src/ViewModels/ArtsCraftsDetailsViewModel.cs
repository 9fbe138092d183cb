/*
 * Backs the detail page for one arts and crafts booth. The constructor copies the image and name
 * of GlobalProperties.SelectedArtsBooth, which the list view model sets just before it pushes the
 * detail view, and then builds a one-line merchandise summary. Two commands push the ATM map or
 * the notifications list, and each first sends a "HomePage Buttons" analytics event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FendeLor.Helpers;
using FendeLor.Views;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace FendeLor.ViewModels
{
    public class ArtsCraftsDetailsViewModel : BaseViewModel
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

        string itemString;

        public string ItemString
        {
            get { return itemString; }
            set
            {
                SetProperty(ref itemString, value);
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

        ObservableCollection<string> items;
        public ObservableCollection<string> Items
        {
            get { return items; }
            set
            {
                SetProperty(ref items, value);
            }
        }


        /// <summary>
        /// Reads the shared booth only once, so later changes to SelectedArtsBooth do not reach
        /// this instance.
        /// </summary>
        public ArtsCraftsDetailsViewModel()
        {
            BoothHeaderImage = GlobalProperties.SelectedArtsBooth.ImageUrl;
            BoothName = GlobalProperties.SelectedArtsBooth.Name;

            PopulateMenu();
        }

        /// <summary>
        /// Builds ItemString by adding each merchandise entry after "We Have ", with a comma after
        /// every entry but the last, which ends in a full stop. For example, ["Mugs", "Scarves"]
        /// gives "We Have Mugs, Scarves. ", and an empty array leaves just "We Have ".
        /// </summary>
        void PopulateMenu()
        {
            try
            {
                JArray test = GlobalProperties.SelectedArtsBooth.Merchandise;
                Items = new ObservableCollection<string>();
                // A null Merchandise throws here. The catch sends the error to Crashes, ItemString
                // keeps its previous value, and Items has already been replaced with an empty
                // collection.
                int count = test.Count;
                int currentCount = 1;
                ItemString = "We Have ";


                foreach (var menuItem in test)
                {
                    if(currentCount < count)
                    {
                        ItemString = ItemString + menuItem.ToString() + ", ";
                    }
                    else
                    {
                        ItemString = ItemString + menuItem.ToString() + ". ";
                    }
                    ++currentCount;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command around the same action.
        /// </summary>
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
        /// Every button logs under the same event name and is told apart only by the Selected
        /// property.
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
