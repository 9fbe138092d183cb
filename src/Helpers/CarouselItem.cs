/*
 * Pairs a carousel image with an optional link URI string.
 */
namespace FendeLor.Helpers
{
    public class CarouselItem
    {
        public string ImageUrl { get; set; }
        public string ClickedURI { get; set; }
    }
}
