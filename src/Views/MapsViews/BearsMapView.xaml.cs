/*
 * Shows bear locations as pins on a Google map page and offers navigation to other pages.
 * GetCacheData drives loading: it fills the shared _json string from the MonkeyCache barrel or
 * from GetBearsModel, then PopulateDataPoints parses _json into GlobalProperties.NorsaliaBears.
 * PopulateMap builds a new Map from that collection and adds it to MapsLayout. Errors in each step
 * go to App Center Crashes and are not rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using MonkeyCache.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FendeLor.Helpers;
using FendeLor.Models;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Map = Xamarin.Forms.GoogleMaps.Map;


namespace FendeLor.Views.MapsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BearsMapView : ContentPage
    {
        private JObject results;
        private string _json;

        Map map = new Map();

        public BearsMapView()
        {
            InitializeComponent();
            GetCacheData("Bears");
        }

        public async void FindAtmCmd(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new AtmMapView());
        }

        public async void MessagesIconClkd(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new NotificationsListView());
        }


        /// <summary>
        /// With an unexpired entry, cached bears are parsed first and then replaced by the server
        /// result before the map is built. With an expired entry, only the server result is used.
        /// Any type other than "Bears" does nothing.
        /// </summary>
        private async Task GetCacheData(string type)
        {
            try
            {
                if (type == "Bears")
                {
                    // MonkeyCache needs ApplicationId set before Barrel.Current is first used, so
                    // this runs ahead of the IsExpired call.
                    Barrel.ApplicationId = "MelveTia";

                    var id = $"{GlobalProperties.WebApiURL}CacheData/Bears";

                    if (Barrel.Current.IsExpired(key: id))
                    {
                        await GetDataFromServer("Bears");
                        await PopulateMap();
                        return;
                    }

                    // get data from local storage
                    _json = Barrel.Current.Get<string>(key: id);
                    await PopulateDataPoints("Bears");

                    // GetBearsModel writes the fresh entry under the same key.
                    await GetDataFromServer("Bears");
                    await PopulateMap();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async Task GetDataFromServer(string type)
        {
            try
            {
                if (type == "Bears")
                {
                    var bears = new GetBearsModel();
                    await bears.Execute();

                    // When validation fails, _json and the bear collection keep their previous
                    // contents, so a cached list still reaches the map.
                    if (bears.Validate())
                    {
                        results = bears.GetResults();

                        _json = results.ToString();

                        await PopulateDataPoints("Bears");
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public async Task PopulateDataPoints(string type)
        {
            try
            {
                // An empty or whitespace _json returns early and leaves the existing collection
                // untouched.
                if (type == "Bears" && !string.IsNullOrWhiteSpace(_json))
                {
                    var item = JsonConvert.DeserializeObject<JObject>(_json);

                    // Each call builds a fresh collection, so the cache pass and the server pass
                    // never add the same bears twice.
                    GlobalProperties.NorsaliaBears = new ObservableCollection<NorsaliaBear>();

                    foreach (var val in item["data"])
                    {
                        var imgObj = val["field_bear_image"];
                        var latObj = val["field_bear_latitude"];
                        var longObj = val["field_bear_longitude"];
                        var titleObj = val["title"];
                        var descObj = val["field_bear_description"];

                        GlobalProperties.NorsaliaBears.Add(new NorsaliaBear
                        {
                            Name = titleObj.ToString(),
                            Latitude = (double)latObj,
                            Longitude = (double)longObj,
                            ImageUrl = imgObj.ToString(),
                            Description = descObj.ToString()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async Task PopulateMap()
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

                // The view centers on a fixed point with a 0.3 mile radius, whatever the pin
                // positions are.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(37.478768, -82.519462), Distance.FromMiles(.3)));

                foreach (var item in GlobalProperties.NorsaliaBears)
                {
                    var pin = new Pin()
                    {
                        Type = PinType.Place,
                        Position = new Position(item.Latitude, item.Longitude),
                        Label = item.Name
                    };

                    // Tapping a pin opens the device's map app at the pin's position, using the
                    // pin label as the place name, in walking mode.
                    pin.Clicked += async (sender, e) =>
                    {
                        Pin _pin = sender as Pin;
                        Location _point = new Location(_pin.Position.Latitude, _pin.Position.Longitude);
                        var options = new MapLaunchOptions { Name = _pin.Label };

                        options.NavigationMode = NavigationMode.Walking;

                        await Xamarin.Essentials.Map.OpenAsync(_point, options);
                    };

                    map.Pins.Add(pin);
                }

                MapsLayout.Children.Add(map);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
