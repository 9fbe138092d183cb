/*
 * Holds a restroom's name and its map latitude and longitude.
 */
namespace FendeLor.Helpers
{
    public class RestRoom
    {
        public string Name { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
    }
}
