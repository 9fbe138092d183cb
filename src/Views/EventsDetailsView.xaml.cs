/*
 * Shows the event stored in GlobalProperties.EventSelected, with a new view model and a street map
 * centred on the event's coordinates. The constructor builds the page, then PopulateMap replaces
 * the map field, adds a labelled pin and puts the map into MapsLayout. Tapping the pin opens the
 * device's map app at that spot. Any exception while building the map is reported to App Center
 * instead of being thrown.
 */
using FendeLor.Helpers;
using FendeLor.ViewModels;
using Microsoft.AppCenter.Crashes;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace FendeLor.Views
{
	public partial class EventsDetailsView : ContentPage
	{
		private Map map = new Map();
		public EventsDetailsView()
		{
			InitializeComponent();

			BindingContext = new EventsDetailsViewModel();
			// This must follow InitializeComponent, which creates MapsLayout from the XAML.
			PopulateMap();
		}

		#region Maps

		void PopulateMap()
		{
			try
			{
				map = new Map {
					WidthRequest = 320,
					HeightRequest = 200,
					IsShowingUser = true,
					MapType = MapType.Street,
				};

				map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(GlobalProperties.EventSelected.EventLat, GlobalProperties.EventSelected.EventLong), Distance.FromMiles(0.1)), true);

				var pin = new Pin()
				{
					Type = PinType.Place,
					Position = new Position(GlobalProperties.EventSelected.EventLat, GlobalProperties.EventSelected.EventLong),
					Label = GlobalProperties.EventSelected.EventTitle
				};
				pin.Clicked += (sender, e) =>
				{
					if (sender is Pin selected)
					{
						// Platforms other than iOS and Android have no case, so tapping does
						// nothing there.
						switch (Device.RuntimePlatform)
						{
							case Device.iOS:
								// InvariantCulture keeps a dot as the decimal mark, so 48.85 stays
								// "48.85" and does not become "48,85", which would break the
								// lat,long query.
								Device.OpenUri(new Uri($"http://maps.apple.com/?q={selected.Position.Latitude.ToString(CultureInfo.InvariantCulture)},{selected.Position.Longitude.ToString(CultureInfo.InvariantCulture)}"));
								break;
							case Device.Android:
								Device.OpenUri(new Uri($"geo:0,0?q={selected.Position.Latitude.ToString(CultureInfo.InvariantCulture)},{selected.Position.Longitude.ToString(CultureInfo.InvariantCulture)}"));
								break;
						}
					}
				};
				map.Pins.Add(pin);
				MapsLayout.Children.Add(map);
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}

		#endregion
	}
}
