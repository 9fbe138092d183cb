/*
 * Holds one event's title, image, date, start and end times and description as strings, plus the
 * venue name and latitude and longitude as doubles.
 */
namespace FendeLor.Helpers
{
    public class Event
    {  
        public string EventTitle { get; set; }
        public string EventImage { get; set; }
        public string EventDate { get; set; }
        public string EventStartTime { get; set; }
        public string EventEndTime { get; set; }
        public string EventDescription { get; set; }
        public double EventLat { get; set; }
        public double EventLong { get; set; }
        public string EventVenue { get; set; }
     
    }
}
