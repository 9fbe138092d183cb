/*
 * Keeps process-wide static state: the booth, event, hotel and bear currently chosen, the loaded
 * lists of restrooms, bears, trolley stops and branches, and the contents of the two carousels.
 * Any code can read or replace these, and nothing here synchronizes access.
 */
using System.Collections.ObjectModel;

namespace FendeLor.Helpers
{
    public static class GlobalProperties
    {
        public static FoodBooth SelectedFoodBooth;
        public static ArtsBooth SelectedArtsBooth;
        public static Event EventSelected;
        public static Hotel HotelSelected;
        public static NorsaliaBear BearSelected;
        /// <summary>
        /// These lists start null and stay null until some code assigns them.
        /// </summary>
        public static ObservableCollection<RestRoom> RestRooms;
        public static ObservableCollection<NorsaliaBear> NorsaliaBears;
        public static ObservableCollection<TrollyStop> TrolleyStop;
        public static ObservableCollection<BranchLocation> BranchLocations;
        public static string SelectedDayEvents { get; set; }
        /// <summary>
        /// Base of the cache keys the models write their lists under.
        /// </summary>
        public static string WebApiURL = Constants.RestUrl;
        /// <summary>
        /// Large items pair an image file name with a ClickedURI; small items below set only the
        /// image, so their ClickedURI is null.
        /// </summary>
        public static ObservableCollection<CarouselItem> LargeCarousel = new ObservableCollection<CarouselItem>()
        {
            new CarouselItem()
            {
                ImageUrl = "sponsorlaw.png",
                ClickedURI = "https://www.sponsor.example/"
            },
            new CarouselItem()
            {
                ImageUrl = "mainsponsorstage.png",
                ClickedURI = "https://www.sponsor.example/"
            }
        };
        public static ObservableCollection<CarouselItem> SmallCarousel = new ObservableCollection<CarouselItem>()
        {
            new CarouselItem()
            {
                ImageUrl = "SmallCarouselPlaceholder1.png"
            },
            new CarouselItem()
            {
                ImageUrl = "SmallCarouselPlaceholder2.png"
            }
        };
        }
}
