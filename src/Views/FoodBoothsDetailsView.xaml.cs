/*
 * Shows the currently selected food booth on a street map. The constructor loads the XAML and sets
 * a detail view model. It then reads the booth from a shared global property, centres a map on it,
 * adds a labelled pin and places the map into MapsLayout. Tapping the pin opens the device's maps
 * app at the booth. Any exception during map setup is reported to App Center instead of being
 * thrown.
 */
using FendeLor.ViewModels;
using Microsoft.AppCenter.Crashes;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoodBoothsDetailsView : ContentPage
    {
        Map map = new Map();

        public FoodBoothsDetailsView()
        {
            InitializeComponent();

            BindingContext = new FoodBoothsDetailViewModel();

            // Runs after InitializeComponent because MapsLayout comes from the XAML.
            PopulateMap();
        }

        private void PopulateMap()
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

                // Zooms to about a 0.1 mile radius around the booth and animates the move.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(
                    new Position(Helpers.GlobalProperties.SelectedFoodBooth.Latitude, Helpers.GlobalProperties.SelectedFoodBooth.Longitude), Distance.FromMiles(.1)), true);

                var pin = new Pin
                {
                    Type = PinType.Place,
                    Position = new Position(Helpers.GlobalProperties.SelectedFoodBooth.Latitude, Helpers.GlobalProperties.SelectedFoodBooth.Longitude),
                    Label = Helpers.GlobalProperties.SelectedFoodBooth.Name
                };

                pin.Clicked += (sender, e) =>
                {
                    var clickedPin = (sender as Pin);

                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            // InvariantCulture keeps a dot as the decimal separator, so 45.5 never
                            // becomes "45,5" and breaks the query.
                            Device.OpenUri(new System.Uri(string.Format("http://maps.apple.com/?q={0},{1}", clickedPin.Position.Latitude.ToString(CultureInfo.InvariantCulture), clickedPin.Position.Longitude.ToString(CultureInfo.InvariantCulture))));
                            break;
                        // Platforms other than iOS and Android fall through, so tapping the pin
                        // does nothing there.
                        case Device.Android:
                            Device.OpenUri(new System.Uri(string.Format("geo:0,0?q={0},{1}", clickedPin.Position.Latitude.ToString(CultureInfo.InvariantCulture), clickedPin.Position.Longitude.ToString(CultureInfo.InvariantCulture))));
                            break;
                    }
                };

                map.Pins.Add(pin);

                // If an earlier step throws, execution jumps to the catch block, so this line is
                // skipped and the page shows no map.
                MapsLayout.Children.Add(map);
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
