/*
 * Shows a map for the hotel held in GlobalProperties.HotelSelected, with a new
 * HotelDetailsViewModel as the page's binding context. The constructor loads the XAML first and
 * then calls PopulateMap, which adds the map to MapsLayout, an element defined in that XAML. The
 * map is centred on the hotel with one labelled pin, and tapping the pin hands its coordinates to
 * the platform's maps app. Any error while building the map is reported through
 * Crashes.TrackError, and the page then shows without a map.
 */
using FendeLor.ViewModels;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Microsoft.AppCenter.Crashes;
using FendeLor.Helpers;

using MonkeyCache.SQLite;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Map = Xamarin.Forms.GoogleMaps.Map;


namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelDetailsView : ContentPage
    {
        Map map = new Map();
        public HotelDetailsView()
        {
            // Must run before PopulateMap, because MapsLayout exists only once the XAML is loaded.
            InitializeComponent();
            BindingContext = new HotelDetailsViewModel();
            PopulateMap();
        }


        void PopulateMap()
        {
            try
            {
               
                //Map Map .. add pin

                map = new Map()
                {
                    WidthRequest = 320,
                    HeightRequest = 200,
                    IsShowingUser = true,
                    MapType = MapType.Street
                };

                // Centres on the hotel with a radius of 0.1 miles (about 160 metres) and animates
                // the move.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(
            new Position(GlobalProperties.HotelSelected.Latitude, GlobalProperties.HotelSelected.Longitude), Distance.FromMiles(.1)), true);

                var pin1 = new Pin
                {
                    Type = PinType.Place,
                    Position = new Position(GlobalProperties.HotelSelected.Latitude, GlobalProperties.HotelSelected.Longitude),
                    Label = GlobalProperties.HotelSelected.HotelName
                };

                pin1.Clicked += (sender, e) => {
                    // Coordinates are read from the tapped pin itself, not from GlobalProperties
                    // again.
                    var pinthis = sender as Pin;

                    // On any platform other than iOS and Android the tap does nothing.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            // InvariantCulture keeps "." as the decimal mark, so a latitude of
                            // 40.5 is never written "40,5", which would break the "q=lat,lon"
                            // pair.
                            Device.OpenUri(new Uri(String.Format("http://maps.apple.com/?q={0},{1}", pinthis.Position.Latitude.ToString(CultureInfo.InvariantCulture), pinthis.Position.Longitude.ToString(CultureInfo.InvariantCulture))));
                            break;
                        case Device.Android:
                            Device.OpenUri(new Uri(String.Format("geo:0,0?q={0},{1}", pinthis.Position.Latitude.ToString(CultureInfo.InvariantCulture), pinthis.Position.Longitude.ToString(CultureInfo.InvariantCulture))));
                            break;
                    }
                };

                map.Pins.Add(pin1);
                MapsLayout.Children.Add(map);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }//End of PopulateMap
    }//End of Class
}//End of Name Space
