/*
 * Shows the booth held in GlobalProperties.SelectedArtsBooth on a street map with one named pin.
 * The constructor loads the XAML, sets a fresh view model as binding context, then builds the map
 * and adds it to MapsLayout. Tapping the pin opens the device's maps app at the booth's
 * coordinates. If building the map throws, the error goes to App Center and the page shows without
 * the map.
 */
using FendeLor.ViewModels;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Microsoft.AppCenter.Crashes;
using FendeLor.Helpers;

namespace FendeLor.Views
{
    
    public partial class ArtsCraftsDetailsView : ContentPage
    {
        Map map = new Map();
        
        public ArtsCraftsDetailsView()
        {
            this.InitializeComponent();
            this.BindingContext = new ArtsCraftsDetailsViewModel();
            // Runs after InitializeComponent, which creates the MapsLayout container that the map
            // is added to.
            PopulateMap();
        }

        void PopulateMap()
        {
            try
            {
                map = new Map()
                {
                    WidthRequest = 320,
                    HeightRequest = 200,
                    IsShowingUser = true,
                    MapType = MapType.Street
                };

                // Centres the view on the booth with a 0.1-mile radius (about 161 m), animating
                // the move.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(GlobalProperties.SelectedArtsBooth.Latitude, GlobalProperties.SelectedArtsBooth.Longitude), Distance.FromMiles(.1)), true);
                Pin boothAddressPin = new Pin { Type = PinType.Place, Position = new Position(GlobalProperties.SelectedArtsBooth.Latitude, GlobalProperties.SelectedArtsBooth.Longitude), Label = GlobalProperties.SelectedArtsBooth.Name};
                boothAddressPin.Clicked += (sender, e) => {
                    var pin = sender as Pin;
                    switch(Device.RuntimePlatform)
                    {
                        case (Device.iOS):
                            // InvariantCulture keeps a dot as the decimal separator, so 45.5 never
                            // becomes "45,5" and splits the query.
                            Device.OpenUri(new System.Uri(string.Format("http://maps.apple.com/?q={0},{1}", pin.Position.Latitude.ToString(CultureInfo.InvariantCulture), pin.Position.Longitude.ToString(CultureInfo.InvariantCulture))));
                            break;
                        case (Device.Android):
                            Device.OpenUri(new System.Uri(string.Format("geo:0,0?q={0},{1}", pin.Position.Latitude.ToString(CultureInfo.InvariantCulture), pin.Position.Longitude.ToString(CultureInfo.InvariantCulture))));
                            // On any other platform no case matches, so the tap does nothing.
                            break;
                    }
                    
                };
                map.Pins.Add(boothAddressPin);
                MapsLayout.Children.Add(map);
            }
            catch(System.Exception ex)
            {
                // Reports the error to App Center without crashing the page.
                Crashes.TrackError(ex);
            }
        }
    }
}
