/*
 * Maps the notifications JSON list to Notification objects and back with Newtonsoft.Json, using
 * one shared settings object for both directions.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FendeLor.Helpers
{
    public class Notification
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// The JSON name field_body maps to FieldBody; the other two names differ only in case.
        /// </summary>
        [JsonProperty("field_body")]
        public string FieldBody { get; set; }
        [JsonProperty("created")]
        public string Created { get; set; }

        public static List<Notification> FromJson(string json) => JsonConvert.DeserializeObject<List<Notification>>(json, Converter.Settings);
    }

    public static class Serialize
    {
        public static string ToJson(this List<Notification> self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }

    internal static class Converter
    {
        /// <summary>
        /// DateParseHandling.None keeps created as the raw string, and with
        /// MetadataPropertyHandling.Ignore names like $type are read as ordinary data.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
            }
        };
    }
}
