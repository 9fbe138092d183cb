/*
 * Holds a food booth's map position, name and image, with its menu kept as a raw JSON array.
 */
using Newtonsoft.Json.Linq;

namespace FendeLor.Helpers
{
    public class FoodBooth
    {
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public JArray MenuItems { get; set; }
    }
}
