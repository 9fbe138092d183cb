/*
 * Holds a trolley stop's name with its latitude and longitude.
 */
namespace FendeLor.Helpers
{
    public class TrollyStop
    {
        public string Name { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
     }
}
