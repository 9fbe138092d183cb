/*
 * Loads the list of arts and crafts booths, filters it by a search term and opens a booth's detail
 * page. GetCacheData shows the cached JSON first when there is any, then GetArtsBooths fetches the
 * list through GetOtherBoothsModel. Both paths put raw JSON in _json, and PopulateArtsBooths
 * parses it into results and rebuilds Items. SearchCommand reads the same results, so a search
 * covers whichever list was parsed last. Selecting a booth stores it in
 * GlobalProperties.SelectedArtsBooth, which the detail view model reads in its constructor.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using MonkeyCache.SQLite;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Essentials;
using MvvmHelpers;
using FendeLor.Models;
using Xamarin.Forms;
using FendeLor.Helpers;
using FendeLor.Views;
using Newtonsoft.Json.Linq;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace FendeLor.ViewModels
{
    public class ArtsCraftsViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the booth list that was parsed last. GetArtsBooths and PopulateArtsBooths set it
        /// and SearchCommand reads it. It stays null until one of them succeeds.
        /// </summary>
        JObject results;
        /// <summary>
        /// Holds the raw JSON of the booth list, taken from the cache or from results.ToString().
        /// PopulateArtsBooths parses it only when it is not blank.
        /// </summary>
        string _json;

        string searchText = string.Empty;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                SetProperty(ref searchText, value);
            }
        }

        #region Arts Booth Logic

        /// <summary>
        /// Arts Booth Item Selected
        /// </summary>
        /// 

        ArtsBooth _ItemSelected;
        public ArtsBooth objItemSelected
        {
            get { return _ItemSelected; }
            set
            {
                SetProperty(ref _ItemSelected, value);

                if (value != null)
                {
                    // The global must be set before the push, because the detail view model's
                    // constructor reads it. Setting the property back to null re-enters this
                    // setter, which then skips this block, and the bound selection is cleared.
                    GlobalProperties.SelectedArtsBooth = objItemSelected;
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ArtsCraftsDetailsView());
                    objItemSelected = null;
                }
            }

        }


        ObservableCollection<ArtsBooth> items;
        public ObservableCollection<ArtsBooth> Items
        {
            get { return items; }
            set
            {
                SetProperty(ref items, value);
            }
        }

        bool artsBoothsIsRefreshing;

        public bool ArtsBoothsIsRefreshing
        {
            get { return artsBoothsIsRefreshing; }
            set
            {
                SetProperty(ref artsBoothsIsRefreshing, value);
            }
        }

        public ICommand refreshArtsBooths { get; private set; }

        /// <summary>
        /// Returns the refresh command below, so every read also creates a new Command.
        /// </summary>
        public ICommand RefreshArtsBooths
        {
            get { return RefreshArtsBoothsAsync; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// GetCacheData is not awaited. The constructor returns once that call reaches its first
        /// pending await, and loading carries on afterwards.
        /// </summary>
        public ArtsCraftsViewModel()
        {
            GetCacheData();
            ArtsBoothsIsRefreshing = false;
        }

        #endregion


        #region Data Population

        async Task GetCacheData()
        {
            try
            {
                // MonkeyCache needs ApplicationId set before Barrel.Current is first used.
                Barrel.ApplicationId = "MelveTia";

                string myKey = Constants.RestUrl + "CacheData/OtherBooths";

                // An expired or missing entry goes straight to the network. A valid entry is shown
                // first and then refreshed over the network. GetOtherBoothsModel writes this key.
                if (Barrel.Current.IsExpired(key: myKey))
                {
                    await GetArtsBooths();
                }
                else
                {
                    _json = Barrel.Current.Get<string>(key: myKey);
                    await PopulateArtsBooths();
                    await GetArtsBooths();
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Fetches the list. When Validate fails nothing changes and the current Items stay on
        /// screen. The fetched object is turned back into text so that PopulateArtsBooths parses
        /// cached and fetched data in the same way.
        /// </summary>
        async Task GetArtsBooths()
        {
            try
            {
                GetOtherBoothsModel booths = new GetOtherBoothsModel();
                await booths.Execute();

                if (booths.Validate())
                {
                    results = booths.GetResults();

                    _json = results.ToString();
                    await PopulateArtsBooths();
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Replaces Items with a new collection and adds one ArtsBooth for each entry of the "data"
        /// array. If an entry throws partway through, for example when a latitude cannot be cast to
        /// double, the loop stops. The booths added so far are kept and the error is sent to
        /// Crashes.
        /// </summary>
        public async Task PopulateArtsBooths()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_json))
                {
                    results = JsonConvert.DeserializeObject<JObject>(_json);
                    Items = new ObservableCollection<ArtsBooth>();
                    foreach (var x in results["data"])
                    {
                        var BoothEventNumber = x["nid"];
                        var BoothImageUrl = x["field_booth_header_image"];
                        var BoothLatitude = x["field_booth_latitude"];
                        var BoothLongitude = x["field_booth_longitude"];
                        var BoothName = x["title"];
                        var BoothMenu = x["field_booth_merchandise"];
                        var BoothType = x["field_booth_type"];


                        Items.Add(new ArtsBooth
                        {
                            Name = BoothName.ToString(),
                            Latitude = (double)BoothLatitude,
                            Longitude = (double)BoothLongitude,
                            ImageUrl = BoothImageUrl.ToString(),
                            Merchandise = (JArray)BoothMenu,
                            BoothType = BoothType.ToString()
                        });
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }


        #endregion



        #region Commands
        public Command RefreshArtsBoothsAsync
        {
            get
            {
                // The flag is true for the whole fetch. The catch clears it as well, so an
                // exception does not leave it set to true.
                return new Command(async () =>
                {
                    try
                    {
                        ArtsBoothsIsRefreshing = true;
                        await GetArtsBooths();
                        ArtsBoothsIsRefreshing = false;

                    }
                    catch (Exception e)
                    {
                        ArtsBoothsIsRefreshing = false;
                        Crashes.TrackError(e);
                    }
                });
            }
        }

        /// <summary>
        /// Case-insensitive match on the booth title or on any merchandise entry of results, which
        /// PopulateArtsBooths sets from the cached or fetched list.
        /// </summary>
        public Command SearchCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        // Rebuilds Items from scratch on every run. An empty SearchText matches
                        // every title, because Contains with an empty string is true, so the whole
                        // list comes back. If results is still null, the loop throws, the error
                        // goes to Crashes and Items stays empty.
                        Items = new ObservableCollection<ArtsBooth>();
                        foreach (var x in results["data"])
                        {
                            bool HasItem = false;
                            // Stops at the first matching merchandise entry. For example, with
                            // "mug" the entry "Coffee Mugs" sets HasItem even when the title is
                            // "Pottery Corner".
                            foreach (var s in x["field_booth_merchandise"])
                            {
                                HasItem = s.ToString().ToLower().Contains(SearchText.ToLower());
                                if(HasItem)
                                {
                                    break;
                                }
                            }

                            // Both sides are lower-cased, which makes the match case-insensitive,
                            // so "Mug" finds "Mug Shop".
                            if ((x["title"].ToString().ToLower().Contains(SearchText.ToLower())) || HasItem)
                            {
                                var BoothEventNumber = x["nid"];
                                var BoothImageUrl = x["field_booth_header_image"];
                                var BoothLatitude = x["field_booth_latitude"];
                                var BoothLongitude = x["field_booth_longitude"];
                                var BoothName = x["title"];
                                var BoothMenu = x["field_booth_merchandise"];
                                var BoothType = x["field_booth_type"];


                                // Builds each booth the same way as PopulateArtsBooths, so search
                                // results and the full list bind alike.
                                Items.Add(new ArtsBooth
                                {
                                    Name = BoothName.ToString(),
                                    Latitude = (double)BoothLatitude,
                                    Longitude = (double)BoothLongitude,
                                    ImageUrl = BoothImageUrl.ToString(),
                                    Merchandise = (JArray)BoothMenu,
                                    BoothType = BoothType.ToString()
                                });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Crashes.TrackError(e);
                    }
                });
            }
        }

        /// <summary>
        /// Same navigation as in the detail view models: it logs an analytics event and then pushes
        /// the ATM map.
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
        /// Logs button taps under "HomePage Buttons", with the button label in the Selected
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

        #endregion

    }
}
