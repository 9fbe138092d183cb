/*
 * Loads the list of food booths. When MonkeyCache holds an unexpired entry, the cached JSON is
 * shown first; the list is then fetched fresh through GetFoodBoothsModel. Both paths put the JSON
 * text in _json and call PopulateFoodBooths, which parses it into results and rebuilds Items.
 * SearchCommand later filters that same results object by booth title or menu entry. Picking a
 * booth stores it in GlobalProperties.SelectedFoodBooth and pushes the detail page that reads it
 * back. Failures are reported to App Center Crashes and are not rethrown.
 */
using System;
using System.Collections.ObjectModel;
using MvvmHelpers;
using FendeLor.Models;
using Newtonsoft.Json.Linq;
using MonkeyCache.SQLite;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.AppCenter.Crashes;
using FendeLor.Helpers;
using Xamarin.Forms;
using FendeLor.Views.MapsViews;
using FendeLor.Views;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;

namespace FendeLor.ViewModels
{
    public class FoodBoothsViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the parsed form of the last list loaded, and is the source that SearchCommand
        /// filters.
        /// </summary>
        JObject results;
        /// <summary>
        /// Holds the raw JSON of the last list, from the cache or from the fetch;
        /// PopulateFoodBooths parses it.
        /// </summary>
        string _json;


        /// <summary>
        /// Starts as empty rather than null, so the ToLower calls in SearchCommand have a value
        /// before the user types anything.
        /// </summary>
        string searchText = string.Empty;

        FoodBooth _ItemSelected;
        ObservableCollection<FoodBooth> _items;

        bool foodBoothsIsRefreshing;

        public string SearchText
        {
            get => searchText;
            set => SetProperty(ref searchText, value);
        }

        public FoodBooth objItemSelected
        {
            get => _ItemSelected;
            set
            {
                // SetProperty runs first so the binding sees the new value before navigation
                // starts.
                SetProperty(ref _ItemSelected, value);

                if (value != null)
                {
                    // Must be stored before the detail page is created, because
                    // FoodBoothsDetailViewModel reads it in its constructor.
                    GlobalProperties.SelectedFoodBooth = objItemSelected;
                    Application.Current.MainPage.Navigation.PushAsync(new FoodBoothsDetailsView());
                    // Setting the property back to null runs this setter again with null, which
                    // skips navigation. Because SetProperty only acts on a change, the same booth
                    // can then be picked again.
                    objItemSelected = null;
                }
            }
        }

        public ObservableCollection<FoodBooth> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public bool FoodBoothsIsRefreshing
        {
            get => foodBoothsIsRefreshing;
            set => SetProperty(ref foodBoothsIsRefreshing, value);
        }

        public ICommand refreshFoodBooths { get; private set; }

        /// <summary>
        /// Returns RefreshFoodBoothsAsync, which builds a new Command on each read.
        /// </summary>
        public ICommand RefreshFoodBooths { get { return RefreshFoodBoothsAsync; } }

        public FoodBoothsViewModel()
        {
            FoodBoothsIsRefreshing = false;
            // GetCacheData is started without await, so the constructor returns while loading is
            // still running and Items fills in later.
            GetCacheData();
        }

        public Command RefreshFoodBoothsAsync =>
        new Command(async () =>
        {
            try
            {
                // GetCacheData catches its own exceptions, so the flag is set back to false even
                // when loading fails.
                FoodBoothsIsRefreshing = true;
                await GetCacheData();
                FoodBoothsIsRefreshing = false;
            }
            catch (Exception ex)
            {

                Crashes.TrackError(ex);
            }

        });

        async Task GetCacheData()
        {
            try
            {
                // MonkeyCache needs ApplicationId to be set before Barrel.Current is first used;
                // the ID names the app's cache storage.
                Barrel.ApplicationId = "MelveTia";
                // The key is the API base URL plus "CacheData/FoodBooths", so a different
                // WebApiURL reads a different cache entry.
                var key = $"{GlobalProperties.WebApiURL}CacheData/FoodBooths";
                // An expired entry leads to a fetch only. Otherwise the cached list is shown at
                // once and then replaced by the fetched one, so Items is built twice on that path.
                if (Barrel.Current.IsExpired(key: key))
                {
                    await GetFoodBooths();
                }
                else
                {
                    _json = Barrel.Current.Get<string>(key);
                    await PopulateFoodBooths();
                    await GetFoodBooths();
                }
            }
            catch (Exception ex)
            {

                Crashes.TrackError(ex);
            }
        }

        async Task GetFoodBooths()
        {
            try
            {
                var booths = new GetFoodBoothsModel();
                // Only a response that passes Validate replaces _json and the list, so a failed
                // fetch leaves the list that was shown from the cache.
                await booths.Execute();
                if (booths.Validate())
                {
                    results = booths.GetResults();
                    _json = results.ToString();
                    await PopulateFoodBooths();
                }
            }
            catch (Exception ex)
            {

                Crashes.TrackError(ex);
            }
        }


        public async Task PopulateFoodBooths()
        {
            try
            {
                // Does nothing when _json is null or blank, so Items keeps its previous value.
                if (!String.IsNullOrWhiteSpace(_json))
                {
                    results = JsonConvert.DeserializeObject<JObject>(_json);
                    // A new collection is assigned before the loop and booths are added one at a
                    // time. If a later entry throws, for example on a value that cannot be cast to
                    // double, the booths before it stay listed and the rest are dropped.
                    Items = new ObservableCollection<FoodBooth>();
                    // Each entry of the "data" array becomes one FoodBooth. The menu stays a
                    // JArray so the detail page can join it.
                    foreach (JToken child in results["data"])
                    {
                        var nid = child["nid"];
                        var image = child["field_booth_image"];
                        var latitude = child["field_booth_latitude"];
                        var longitude = child["field_booth_longitude"];
                        var name = child["title"];
                        var menuItems = child["field_menu_items"];

                        Items.Add(new FoodBooth()
                        {
                            Name = name.ToString(),
                            Latitude = (double)latitude,
                            Longitude = (double)longitude,
                            ImageUrl = image.ToString(),
                            MenuItems = (JArray)menuItems,
                        });

                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Filters against results, which PopulateFoodBooths sets from the cached or fetched list.
        /// </summary>
        public Command SearchCommand =>
         new Command(() =>
         {
             // A booth matches when SearchText is a case-insensitive substring of its title or of
             // any menu entry. For example, "taco" matches a booth titled "Taco Stand" and also
             // one that lists "Fish Tacos". An empty SearchText matches every booth, which brings
             // back the full list.
             try
             {
                 Items = new ObservableCollection<FoodBooth>();

                 foreach (JToken child in results["data"])
                 {
                     bool hasMenuItem = false;
                     // The loop stops at the first matching entry. Without the break, a later
                     // entry that does not match would reset hasMenuItem to false.
                     foreach (JToken menuItmem in child["field_menu_items"])
                     {
                         hasMenuItem = (menuItmem.ToString().ToLower().Contains(SearchText.ToLower()));
                         if (hasMenuItem)
                             break;
                     }


                     var name = child["title"].ToString().ToLower();
                     if (name.Contains(SearchText.ToLower()) || hasMenuItem)
                     {
                         var nid = child["nid"];
                         var image = child["field_booth_image"];
                         var latitude = child["field_booth_latitude"];
                         var longitude = child["field_booth_longitude"];
                         var boothName = child["title"];
                         var menuItems = child["field_menu_items"];
                         Items.Add(new FoodBooth()
                         {
                             Name = boothName.ToString(),
                             Latitude = (double)latitude,
                             Longitude = (double)longitude,
                             ImageUrl = image.ToString(),
                             MenuItems = (JArray)menuItems,
                         });
                     }
                 }
             }

             catch (Exception ex)
             {

                 Crashes.TrackError(ex);
             }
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
        /// Shares the "HomePage Buttons" event name; the "Selected" property tells the buttons
        /// apart.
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
