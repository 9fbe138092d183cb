/*
 * Shows ATM and branch locations as pins on a Google map page. On construction the page loads a
 * JSON list. It first parses a cached copy from the MonkeyCache barrel when that copy has not
 * expired, then fetches a fresh list from the server. Each JSON text placed in _json is parsed
 * into the shared GlobalProperties.BranchLocations collection, which PopulateMap turns into pins
 * that open walking directions when tapped. Every step catches its own exceptions and reports them
 * to App Center, so a failure leaves the page without pins instead of crashing.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using MonkeyCache.SQLite;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using FendeLor.Helpers;
using Xamarin.Forms.GoogleMaps;
using Microsoft.AppCenter.Crashes;
using FendeLor.Models;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace FendeLor.Views.MapsViews
{
    public partial class AtmMapView : ContentPage
    {
        /// <summary>
        /// Last validated server response, also copied as text into _json.
        /// </summary>
        JObject results;
        /// <summary>
        /// JSON text that PopulateDataPoints parses, filled either from the cache or from the
        /// server result.
        /// </summary>
        string _json;
        /// <summary>
        /// Replaced by a freshly configured map in PopulateMap before it is shown.
        /// </summary>
        Map map = new Map();

        public AtmMapView()
        {
            InitializeComponent();
            // Not awaited, so the page appears before loading finishes; GetCacheData catches its
            // own errors.
            GetCacheData();
        }

        /// <summary>
        /// Pushes a new instance of this same page, which starts its own load.
        /// </summary>
        public async void FindAtmCmd(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new AtmMapView());
        }
        public async void MessagesIconClkd(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new NotificationsListView());
        }

        /// <summary>
        /// Both branches end with a server fetch and a map build. When the cache entry is still
        /// valid, the cached JSON is parsed first. If the fetch then fails validation, the map is
        /// built from the list the cache produced.
        /// </summary>
        private async Task GetCacheData()
        {
            try
            {
                // ApplicationId has to be set before Barrel.Current is used.
                Barrel.ApplicationId = "MelveTia";
                // The key includes the API base URL, so a different base URL reads a different
                // cache entry.
                string key = GlobalProperties.WebApiURL + "CacheData/atmlist";

                if (Barrel.Current.IsExpired(key))
                {
                    await GetDataFromServer();
                    await PopulateMap();
                }
                else
                {
                    _json = Barrel.Current.Get<string>(key);
                    await PopulateDataPoints();
                    await GetDataFromServer();
                    await PopulateMap();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"                AtmMapView:GetCacheData {ex.Message}");
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

        }

        /// <summary>
        /// Only a response that passes Validate overwrites _json and rebuilds the list; otherwise
        /// the earlier data stays.
        /// </summary>
        async Task GetDataFromServer()
        {
            try
            {

                var branches = new GetBranchLocations();
                await branches.Execute();
                if (branches.Validate())
                {
                    results = branches.GetResults();
                    _json = results.ToString();
                    await PopulateDataPoints();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"                AtmMapView:GetDataFromServer {ex.Message}");
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

        }
        public async Task PopulateDataPoints()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_json))
                {
                    var results = JsonConvert.DeserializeObject<JObject>(_json);
                    // A new collection is made on each call, so a second parse replaces the first
                    // list instead of appending to it.
                    GlobalProperties.BranchLocations = new ObservableCollection<FendeLor.Helpers.BranchLocation>();
                    // Expects a top-level "data" array whose entries carry a title and numeric
                    // latitude and longitude. A bad entry throws and ends the loop, which keeps
                    // the entries added before it.
                    foreach (var result in results["data"]) // loop through child objects 'data'
                    {
                        // Entries whose location field is exactly "Branch ATM" get the branch
                        // icon. These names are bundle resources loaded by
                        // BitmapDescriptorFactory.FromBundle in PopulateMap.
                        string atmTitle = "ATM.png";
                        if (result["field_atm_location"].ToString() == "Branch ATM" && !string.IsNullOrEmpty(result["field_atm_location"].ToString()))
                            atmTitle = "LORRIRIABranch.png";
                        GlobalProperties.BranchLocations.Add(new FendeLor.Helpers.BranchLocation()
                        {
                            Title = result["title"].ToString(),
                            Lat = (double)result["field_atm_location_lat"],
                            Lng = (double)result["field_atm_location_lng"],
                            Icon = atmTitle
                        });
                    }
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine($"                AtmMapView:PopulateDataPoints {ex.Message}");
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        async Task PopulateMap()
        {
            try
            {
                map = new Map
                {
                    WidthRequest = 320,
                    HeightRequest = 200,
                    IsShowingUser = true,
                    MapType =
MapType.Street
                };

                // Opens on a fixed centre with a 0.3-mile radius, whatever the pins or the user's
                // position.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(37.478768, -82.519462), Distance.FromMiles(0.3)), true);
                foreach (var i in GlobalProperties.BranchLocations)
                {
                    var p = new Pin
                    {
                        Type = PinType.Place,
                        Position = new Position(i.Lat, i.Lng),
                        Label = i.Title,
                        Icon = BitmapDescriptorFactory.FromBundle(i.Icon)
                    };

                    p.Clicked += async (sender, e) =>
                    {
                        // The sender is the tapped pin. Its position and label are handed to the
                        // platform maps app in walking mode.
                        Pin pin = sender as Pin;
                        var location = new Location(pin.Position.Latitude, pin.Position.Longitude);
                        var options = new MapLaunchOptions { Name = pin.Label };
                        options.NavigationMode = NavigationMode.Walking;
                        await Xamarin.Essentials.Map.OpenAsync(location, options);
                    };
                    map.Pins.Add(p);
                }

                // The map becomes visible only here, after all pins are attached.
                MapsLayout.Children.Add(map);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"                AtmMapView:PopulateMap {ex.Message}");
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

        }

    }
}
