/*
 * Builds a details page whose constructor sets a view model and then adds a street map centred on
 * the selected bear's coordinates, with one pin that opens the platform's maps app when tapped.
 * PopulateMap reads GlobalProperties.BearSelected, so that selection must be set before the page
 * is created.
 */
using Microsoft.AppCenter.Crashes;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BearOFairDetailsPage : ContentPage
    {
        Xamarin.Forms.GoogleMaps.Map map = new Xamarin.Forms.GoogleMaps.Map();
        public BearOFairDetailsPage()
        {
            InitializeComponent();
            BindingContext = new FendeLor.ViewModels.BearOFairDetailsPageViewModel();
            // Must follow InitializeComponent, because MapsLayout only exists after the XAML is
            // loaded.
            PopulateMap();
        }

        private void PopulateMap()
        {
            try
            {
                // Replaces the field's initial instance, so only this map is ever shown.
                map = new Xamarin.Forms.GoogleMaps.Map()
                {

                    WidthRequest = 320,
                    HeightRequest = 200,
                    IsShowingUser = true,
                    MapType = Xamarin.Forms.GoogleMaps.MapType.Street
                };
                // Centres on the bear with a 0.1-mile radius, animated.
                map.MoveToRegion(
                Xamarin.Forms.GoogleMaps.MapSpan.FromCenterAndRadius(
                new Xamarin.Forms.GoogleMaps.Position(FendeLor.Helpers.GlobalProperties.BearSelected.Latitude,
                FendeLor.Helpers.GlobalProperties.BearSelected.Longitude),
                Xamarin.Forms.GoogleMaps.Distance.FromMiles(.1)), true);

                Xamarin.Forms.GoogleMaps.Pin venueMap = new Xamarin.Forms.GoogleMaps.Pin
                {
                    Type = Xamarin.Forms.GoogleMaps.PinType.Place,
                    Position = new Xamarin.Forms.GoogleMaps.Position(FendeLor.Helpers.GlobalProperties.BearSelected.Latitude, FendeLor.Helpers.GlobalProperties.BearSelected.Longitude),
                    Label = FendeLor.Helpers.GlobalProperties.BearSelected.Name,
                };
                venueMap.Clicked += (sender, e) =>
                {
                    // The sender is the tapped pin, so its own position is used rather than
                    // re-reading the global selection.
                    var pin = (Xamarin.Forms.GoogleMaps.Pin)sender;
                    // On platforms other than iOS and Android a tap does nothing.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            Device.OpenUri(
                              new Uri(string.Format("http://maps.apple.com/?q={0},{1}",
                                pin.Position.Latitude.ToString(CultureInfo.InvariantCulture),
                                pin.Position.Longitude.ToString(CultureInfo.InvariantCulture))));
                            break;
                        case Device.Android:
                            Device.OpenUri(
                              new Uri(string.Format("geo:0,0?q={0},{1}",
                                pin.Position.Latitude.ToString(CultureInfo.InvariantCulture),
                                pin.Position.Longitude.ToString(CultureInfo.InvariantCulture))));
                            break;
                    }
                };

                map.Pins.Add(venueMap);
                // Any earlier exception skips this, leaving the page without a map; the error is
                // reported to App Center instead.
                MapsLayout.Children.Add(map);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
