/*
 * Loads the food booth list from the web API, wraps the JSON array as {"data": [...]}, and writes
 * it to the barrel for 90 days. Execute performs the request; Validate and GetResults then read
 * the success flag and the JObject it left in instance fields, so they must be called after
 * Execute has completed.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net;
using FendeLor.Helpers;
using Microsoft.AppCenter.Crashes;
using MonkeyCache.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FendeLor.Models
{
    public class GetFoodBoothsModel
    {
        /// <summary>
        /// Each instance creates its own client; hitting the 15-second timeout throws and sets the
        /// status to false in the catch.
        /// </summary>
        private HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private bool _validateStatus;
        private JObject _json;
        private JObject _currentTask;

        public JObject Response { get; set; }

        public async Task<JObject> Execute()
        {
            try
            {
                _currentTask = await GetFoodBoothsModelRESTAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // Holds the previous result, or null, when the awaited call threw.
            return _currentTask;
        }

        public bool Validate()
        {
            return _validateStatus;
        }

        public JObject GetResults()
        {
            return Response;
        }


        private async Task<JObject> GetFoodBoothsModelRESTAsync()
        {
            try
            {
                string url = $"{GlobalProperties.WebApiURL}CacheData/FoodBooths";

                // Any {0} in the concatenated constants becomes an empty string; the cache key
                // above uses a different base address.
                var uri = new Uri(string.Format(Helpers.Constants.RestUrl + Helpers.Constants.GetFoodBooths + Helpers.Constants.ApiAppend + Helpers.Constants.AppendFormat, string.Empty));

                _client.DefaultRequestHeaders.Add("Accept", "application/json");

                var response = await _client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var initialJson = JsonConvert.DeserializeObject<JArray>(await response.Content.ReadAsStringAsync());
                    _json = new JObject(new JProperty("data", initialJson));

                    // Emptying the key first guarantees the stored list is replaced, not added
                    // alongside an older one.
                    Barrel.Current.Empty(url);
                    Barrel.Current.Add(url, _json, TimeSpan.FromDays(90));

                    _validateStatus = true;
                }
                else
                {
                    _validateStatus = false;
                }

                // Evaluated after the success branch; only a 400 replaces the JSON with reason and
                // status code, so other errors leave earlier data in place.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    _json = new JObject(new JProperty("Reason", response.ReasonPhrase),
                        new JProperty("StatusCode", response.StatusCode));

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
