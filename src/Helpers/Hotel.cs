/*
 * Holds one hotel's name, description, phone, an address split into street, city, state and zip
 * strings, an image and map coordinates; zip and phone stay text.
 */
namespace FendeLor.Helpers
{
    public class Hotel
    {
        public string HotelName { get; set; }
        public string HotelDesc { get; set; }
        public string HotelPhoneNumber { get; set; }
        public string HotelStreet { get; set; }
        public string HotelCity { get; set; }
        public string HotelState { get; set; }
        public string HotelZip { get; set; }
        public string ImageUrl { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
    }
}
