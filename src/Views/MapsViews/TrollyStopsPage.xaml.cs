/*
 * Loads trolley stop positions into a shared stop collection, then builds a map with one pin per
 * stop and adds it to the page layout. The data comes from a cached JSON string when the cache
 * entry has not expired, and then from the server. Both the cache path and the server path store
 * JSON in _json, and PopulateDataPoints parses whatever _json holds. PopulateMap reads only
 * GlobalProperties.TrolleyStop, so it must run after parsing. Errors in each step are reported to
 * App Center and swallowed.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using FendeLor.Helpers;
using FendeLor.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MonkeyCache.SQLite;
using Microsoft.AppCenter.Crashes;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace FendeLor.Views.MapsViews
{
    public partial class TrollyStopsPage : ContentPage
    {

        /// <summary>
        /// Last parsed server response, used only to produce _json.
        /// </summary>
        JObject results;
        /// <summary>
        /// Raw JSON text shared between the cache path, the server path and PopulateDataPoints.
        /// </summary>
        string _json;

        /// <summary>
        /// PopulateMap replaces this instance, so this first one is never added to the layout.
        /// </summary>
        Map map = new Map();

        public TrollyStopsPage()
        {
            InitializeComponent();

            // Not awaited, so loading continues after the constructor returns; exceptions are
            // caught inside GetCacheData.
            GetCacheData();
        }

        public async void FindAtmCmd(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new AtmMapView());
        }
        public async void MessagesIconClkd(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new NotificationsListView());
        }

        // Grab Cache Data
        async Task GetCacheData()
        {
            try
            {
                // Set before Barrel.Current is used, since it names the cache store.
                Barrel.ApplicationId = "MelveTia";
                string urlPath = string.Format("{0}CacheData/Trollies", Constants.RestUrl);

                // An expired or absent entry leaves nothing to show until the server answers.
                if (Barrel.Current.IsExpired(key: urlPath))
                {
                    await GetDataFromServer();
                    await PopulateMap();
                }
                else
                {
                    _json = Barrel.Current.Get<string>(key: urlPath);
                    // Cached stops are parsed first; the server call then replaces _json and the
                    // collection if it succeeds, and if it fails the cached stops remain for
                    // PopulateMap.
                    await PopulateDataPoints();
                    await GetDataFromServer();
                    await PopulateMap();
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }

        }

        //Get Trolly Data From Server
        async Task GetDataFromServer()
        {
            try
            {
                GetTrolleyPickupModel trolly = new GetTrolleyPickupModel();
                await trolly.Execute();
                // On failed validation, _json and the stop collection keep their previous values.
                if (trolly.Validate() == true)
                {
                    results = trolly.GetResults();
                    _json = results.ToString();
                    await PopulateDataPoints();
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }

        }

        public async Task PopulateDataPoints()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_json))
                {
                    var resultObj = JsonConvert.DeserializeObject<JObject>(_json);
                    // A fresh collection on each parse, so repeated calls replace stops rather
                    // than duplicating them.
                    GlobalProperties.TrolleyStop = new System.Collections.ObjectModel.ObservableCollection<TrollyStop>();
                    // If "data" is missing, the cast yields null and the foreach throws; the catch
                    // then leaves the collection empty.
                    foreach (var item in (JArray)resultObj["data"])
                    {
                        var lat = item["field_latitude"];
                        var lon = item["field_longitude"];
                        var name = item["title"];

                        // The double casts throw on a missing latitude or longitude, ending the
                        // loop with only the stops added so far.
                        GlobalProperties.TrolleyStop.Add(new TrollyStop
                        {
                            Name = name.ToString(),
                            Latitude = (double)lat,
                            Longitude = (double)lon
                        });
                    }
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        async Task PopulateMap()
        {

            try
            {
                // A new map is built on each call, with a requested size of 320 by 200.
                map = new Map
                {
                    WidthRequest = 320,
                    HeightRequest = 200,
                    IsShowingUser = true,
                    MapType = MapType.Street,
                };

                // Centres the camera, with animation, on a fixed point with a 0.3 mile radius.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(37.478768, -82.519462), Xamarin.Forms.GoogleMaps.Distance.FromMiles(0.3)), true);

                foreach (var stop in GlobalProperties.TrolleyStop)
                {
                    var pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = new Position(stop.Latitude, stop.Longitude),
                        Label = stop.Name
                    };
                    // Tapping a pin opens the device's maps app with walking directions to that
                    // pin's position, titled with its label.
                    pin.Clicked += async (sender, e) => {
                        var s = sender as Pin;
                        var location = new Location(s.Position.Latitude, s.Position.Longitude);
                        var options = new MapLaunchOptions { Name = s.Label };
                        options.NavigationMode = NavigationMode.Walking;
                        await Xamarin.Essentials.Map.OpenAsync(location, options);
                    };
                    map.Pins.Add(pin);
                }

                // Each call appends another map to the layout rather than replacing an earlier
                // one.
                MapsLayout.Children.Add(map);
            }
            catch (Exception ex) { Crashes.TrackError(ex); }

        }

    }
}
