// Stand-in for the Xamarin.Forms.GoogleMaps package: the map renderer can't be had here, so Map
// is a plain view holding the region it was moved to and its pins.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType { Street }

    public enum PinType { Place }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public double Miles { get; private set; }

        public static Distance FromMiles(double miles) => new Distance { Miles = miles };
    }

    public class MapSpan
    {
        public Position Center { get; private set; }
        public Distance Radius { get; private set; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan { Center = center, Radius = radius };
    }

    public class BitmapDescriptor
    {
        public string Id { get; set; }
    }

    public static class BitmapDescriptorFactory
    {
        /// <summary>An image bundled with the app, by its file name.</summary>
        public static BitmapDescriptor FromBundle(string bundleName) => new BitmapDescriptor { Id = bundleName };
    }

    public class Pin
    {
        public PinType Type { get; set; }
        public Position Position { get; set; }
        public string Label { get; set; }
        public BitmapDescriptor Icon { get; set; }

        public event EventHandler Clicked;

        /// <summary>Raises Clicked, as a tap on the pin on the map would.</summary>
        public void SendTap() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Map : View
    {
        public IList<Pin> Pins { get; } = new List<Pin>();
        public bool IsShowingUser { get; set; }
        public MapType MapType { get; set; }
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan, bool animate = true) => VisibleRegion = mapSpan;
    }
}
