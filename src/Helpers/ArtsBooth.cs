/*
 * Holds one arts booth's map position, name, booth type and image, with its merchandise kept as a
 * raw JSON array.
 */
using Newtonsoft.Json.Linq;

namespace FendeLor.Helpers
{
    public class ArtsBooth
    {
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public string Name { get; set; }
        public string BoothType { get; set; }
        public string ImageUrl { get; set; }
        public JArray Merchandise { get; set; }
        
    }

}
