/*
 * Holds the REST base address, the endpoint path pieces, stage names, day labels and ad keys used
 * across the app. RestUrl is static readonly, so the environment variable is read once, when
 * Constants is first used, and later changes to it are not seen.
 */
namespace FendeLor.Helpers
{
    public static class Constants
    {
        //URL of REST service; the environment variable FENDELOR_REST_URL replaces it when set
        public static readonly string RestUrl = System.Environment.GetEnvironmentVariable("FENDELOR_REST_URL") ?? "https://festival-backend.example/";
        /// <summary>
        /// The models build each GET address as RestUrl + endpoint name + ApiAppend + AppendFormat,
        /// so GetRestrooms becomes bathroom/api/v2/?_format=json after the base.
        /// </summary>
        public const string ApiAppend = "/api/v2/";
        public const string AppendFormat = "?_format=json";
        /// <summary>
        /// Carries its own format query, unlike the endpoint names that get AppendFormat added.
        /// </summary>
        public const string PostLogin = "user/login?_format=json";
        public const string PostRequest = "entity/node";
        public const string GetSessionToken = "rest/session/token";
        public const string GetFoodBooths = "food_booths";
        public const string GetEvents = "eventsAll";
        public const string GetLodging = "lodging";
        public const string GetRestrooms =  "bathroom";
        public const string GetBears = "bear_o_fair";
        public const string GetOtherBooths = "other_booth";
        public const string GetTrolleyStops = "trolley_pickups";
        public const string GetSponsors = "sponsors_view";
        public const string GetSearchData = "search";
        public const string GetBranches = "atmlist";
        public const string GetNotifcations = "messages";


        /// <summary>
        /// Day labels are plain month/day strings, not date values.
        /// </summary>
        public const string DayOne = "4/18";
        public const string DayTwo = "4/19";
        public const string DayThree = "4/20";

        public const string StageOne = "Courthouse Stage";
        public const string StageTwo = "City Park Stage";
        public const string StageThree = "Other";
        public const string StageFour = "Expo Stage";
        /// <summary>
        /// Plain string keys for video ads; their meaning comes from whatever code receives them.
        /// </summary>
        public const string FoodVideoAd = "FoodVideoAd";
        public const string FoodVideoAd2 = "FoodVideoAd2";
        public const string ArtsVideoAd = "ArtsVideoAd";
        public const string EventsVideoAd = "EventsVideoAd";
        public const string BearsVideoAd = "BearsVideoAd";




    }
}
