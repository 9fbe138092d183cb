/*
 * Shows restroom locations on a Google map. GetCacheData decides whether to read the cached JSON
 * first. GetDataFromServer fetches fresh JSON. PopulateDataPoints turns whatever JSON sits in
 * _json into GlobalProperties.RestRooms. PopulateMap builds a new map with one pin per entry and
 * adds it to MapsLayout. _json and the shared RestRooms collection carry data between these steps,
 * so parsing must finish before the map is built, and every step catches its own exceptions and
 * reports them to App Center.
 */
using FendeLor.Helpers;
using FendeLor.Models;
using Microsoft.AppCenter.Crashes;
using MonkeyCache.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace FendeLor.Views.MapsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestRoomMapView : ContentPage
    {
        JObject results;
        string _json;
        /// <summary>
        /// PopulateMap replaces this with a fresh instance each time it runs, so this initial map
        /// is never added to the layout.
        /// </summary>
        Map map = new Map();

        public RestRoomMapView()
        {
            InitializeComponent();

            // Not awaited, so loading goes on after the constructor returns; GetCacheData catches
            // its own exceptions, so nothing escapes here.
            GetCacheData();
        }

        public async void FindAtmCmd(object sender, System.EventArgs args)
        {
            await Navigation.PushAsync(new AtmMapView());
        }
        public async void MessagesIconClkd(object sender, System.EventArgs args)
        {
            await Navigation.PushAsync(new NotificationsListView());
        }

        async Task GetCacheData()
        {
            try
            {
                //Register Application ID for caching
                Barrel.ApplicationId = "MelveTia";

                //Check if API Data is already cached
                string key = Constants.RestUrl + "CacheData/RestRooms";

                // When the entry is expired, the map waits on the server alone; otherwise the
                // cached JSON is parsed first, so a failed or unvalidated server call still leaves
                // the cached list to be shown.
                if (Barrel.Current.IsExpired(key))
                {
                    await GetDataFromServer();
                    await PopulateMap();
                }
                else
                {
                    // GetRestRoomsModel writes the barrel entry under the same key.
                    _json = Barrel.Current.Get<string>(key);
                    await PopulateDataPoints();
                    await GetDataFromServer();
                    await PopulateMap();
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        async Task GetDataFromServer()
        {
            try
            {
                var model = new GetRestRoomsModel();
                await model.Execute();

                // Only a validated response replaces _json and the collection; otherwise both keep
                // whatever an earlier step put there.
                if (model.Validate())
                {
                    results = model.GetResults();
                    _json = results.ToString();
                    await PopulateDataPoints();
                }

            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        public async Task PopulateDataPoints()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_json))
                {
                    JObject json = JsonConvert.DeserializeObject<JObject>(_json);

                    // A new collection is built on each call, so a successful parse replaces
                    // earlier entries instead of appending to them.
                    GlobalProperties.RestRooms = new System.Collections.ObjectModel.ObservableCollection<RestRoom>();

                    // Each item in the "data" array needs a title and numeric latitude and
                    // longitude; an exception on any item ends the loop, leaving the items before
                    // it in the collection.
                    foreach (var item in json["data"])
                    {
                        JToken latitude = item["field_bathroom_latitude"];
                        JToken longitude = item["field_bathroom_longitude"];
                        JToken name = item["title"];


                        GlobalProperties.RestRooms.Add(new RestRoom() { Name = name.ToString(), Latitude = (double)latitude, Longitude = (double)longitude });
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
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
                    MapType = MapType.Street
                };

                // The view always opens centered on this fixed point with a 0.3-mile radius,
                // whatever the pins or the user's position.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(37.478768, -82.519462), Distance.FromMiles(0.3)));

                foreach (RestRoom point in GlobalProperties.RestRooms)
                {
                    Pin pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = new Position(point.Latitude, point.Longitude),
                        Label = point.Name
                    };

                    //trigger function for when a marker is clicked
                    pin.Clicked += async (sender, e) =>
                    {
                        // Tapping a pin passes its position and label to the device's map app,
                        // which opens with walking directions.
                        var propPin = sender as Pin;
                        var location = new Location(propPin.Position.Latitude, propPin.Position.Longitude);
                        var options = new MapLaunchOptions { Name = propPin.Label };

                        options.NavigationMode = NavigationMode.Walking;

                        await Xamarin.Essentials.Map.OpenAsync(location, options);
                    };

                    map.Pins.Add(pin);
                }

                // Each run adds one more map to the layout.
                MapsLayout.Children.Add(map);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }
    }
}
