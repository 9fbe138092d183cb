/*
 * Holds one bear entry's map position, name, image and description text.
 */
namespace FendeLor.Helpers
{
    public class NorsaliaBear
    {
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public string Description { get; set; }
    }
}
