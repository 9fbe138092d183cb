/*
 * Fills a food booth detail page from GlobalProperties.SelectedFoodBooth, which the booth list
 * sets just before it pushes this page, so the selection must exist before this view model is
 * built. The constructor copies the booth's image and name, then joins the booth's menu entries
 * into one sentence. The two commands log the button name to App Center Analytics and push the ATM
 * map or the notifications list.
 */
using System;
using System.Collections.Generic;
using MvvmHelpers;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using FendeLor.Helpers;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using FendeLor.Views.MapsViews;
using FendeLor.Views;
using Microsoft.AppCenter.Analytics;

namespace FendeLor.ViewModels
{
    public class FoodBoothsDetailViewModel : BaseViewModel
    {
        string _foodBoothHeaderImage;
        public string FoodBoothHeaderImage
        {
            get => _foodBoothHeaderImage;
            set => SetProperty(ref _foodBoothHeaderImage, value);
        }

        string _menuItemString;
        public string MenuItemString
        {
            get => _menuItemString;
            set => SetProperty(ref _menuItemString, value);
        }

        string _foodBoothName;
        public string FoodBoothName
        {
            get => _foodBoothName;
            set => SetProperty(ref _foodBoothName, value);
        }

        ObservableCollection<string> _items;
        public ObservableCollection<string> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// The shared selection is read only here, so a later change to
        /// GlobalProperties.SelectedFoodBooth does not update a page that already exists.
        /// </summary>
        public FoodBoothsDetailViewModel()
        {
            FoodBoothHeaderImage = GlobalProperties.SelectedFoodBooth.ImageUrl;
            FoodBoothName = GlobalProperties.SelectedFoodBooth.Name;
            PopulateMenu();
        }


        /// <summary>
        /// Joins the menu entries into MenuItemString. For example, ["Tacos", "Nachos"] gives "We
        /// Serve Tacos, Nachos. ", and an empty array leaves just "We Serve ".
        /// </summary>
        void PopulateMenu()
        {
            try
            {
                JArray menuItems = GlobalProperties.SelectedFoodBooth.MenuItems;
                Items = new ObservableCollection<string>();

                var itemCount = menuItems.Count;
                var itemCounter = 1;
                MenuItemString = "We Serve ";
                foreach (var item in menuItems)
                {
                    // itemCounter starts at 1, so only the last entry, where the counter equals
                    // Count, ends with a period; every earlier entry ends with a comma.
                    if (itemCounter < itemCount)
                        MenuItemString += item.ToString() + ", ";
                    else
                        MenuItemString += item.ToString() + ". ";
                    itemCounter++;
                }
            }
            catch (Exception ex)
            {

                // If MenuItems is null, Count throws before Items or MenuItemString is assigned;
                // the error goes to App Center Crashes and both stay unset.
                Crashes.TrackError(ex);
            }


        }

        /// <summary>
        /// Each read of this expression-bodied property builds a new Command. PushAsync is not
        /// awaited, so the command returns before navigation finishes.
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
        /// Sends one "HomePage Buttons" event whose "Selected" property names the button.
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
