/*
 * Loads the trolley pickup stops, wraps the JSON array under a data property, and caches the
 * result in the MonkeyCache barrel under RestUrl plus CacheData/Trollies for 90 days. Execute
 * returns the wrapped object, which GetResults also exposes, while Validate reports success; on a
 * 400 the object holds the reason and status code instead. Errors are logged to App Center Crashes
 * instead of being thrown.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MonkeyCache.SQLite;

namespace FendeLor.Models
{
    public class GetTrolleyPickupModel
    {
        /// <summary>
        /// Each instance owns its own client; the 15-second timeout surfaces as an exception that
        /// is caught below.
        /// </summary>
        HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        bool _validateStatus;
        JObject _json;
        JObject _currentTask;
   
        public JObject Response { get; set; }
        public async Task<JObject> Execute()
        {
            try
            {
                 _currentTask = await GetTrolleyPickupModelRESTAsync();

            }
            catch (Exception ex)
            {

                Crashes.TrackError(ex);
            }

            return _currentTask;
           
        }
        public bool Validate()
        {
            return (_validateStatus);
        }
        public JObject GetResults()
        {
            return (Response);
        }


        private async Task<JObject> GetTrolleyPickupModelRESTAsync()
        {
            string url = string.Format("{0}" + "CacheData/" + "Trollies", Helpers.Constants.RestUrl);

            try
            {
                // Example: the address is the base followed by
                // trolley_pickups/api/v2/?_format=json.
                var uri = new Uri(string.Format(Helpers.Constants.RestUrl + Helpers.Constants.GetTrolleyStops + Helpers.Constants.ApiAppend + Helpers.Constants.AppendFormat, string.Empty));
                _client.DefaultRequestHeaders.Add("Accept", "application/json");

                HttpResponseMessage response = await _client.GetAsync(uri);





                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();



                    // A body that is not a JSON array throws here, so the catch marks failure and
                    // the cache entry is left untouched.
                    var Data = JsonConvert.DeserializeObject<JArray>(content);

                    _json = new JObject(new JProperty("data", Data));



                    Barrel.Current.Empty(key: url);
                    Barrel.Current.Add(key: url, data: _json, expireIn: TimeSpan.FromDays(90));

                    _validateStatus = true;
                }
                else
                {
                    _validateStatus = false;



                }
                // Failures other than a 400 leave _json from any earlier call, so Execute may
                // return an earlier call's data while Validate is false.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    _json = new JObject(
                           new JProperty("Reason", response.ReasonPhrase),
                           new JProperty("StatusCode", response.StatusCode)
                       );

                    _validateStatus = false;
                }
            }
            catch (Exception ex)
            {
                _validateStatus = false;
                Crashes.TrackError(ex);
            }
            Response = _json;
            return _json;
        }
    }
}
