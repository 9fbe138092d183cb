/*
 * Fetches the branch list over HTTP, wraps the JSON array as {"data": [...]}, and caches it in the
 * barrel for 90 days under an atmlist key. Execute runs the request, then Validate tells whether
 * it succeeded and GetResults returns the stored JObject. Failures are written to the console and
 * reported to App Center Crashes instead of being thrown to the caller.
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
    public class GetBranchLocations
    {
        /// <summary>
        /// A fresh client per instance with a 15-second timeout; a timeout surfaces as an exception
        /// caught below.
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
                _currentTask = await GetEventsModelRESTAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine("                GetBranchLocations:Execute " + ex.Message);
                Crashes.TrackError(ex);
            }
            // Returns null on a first call that threw, otherwise the last successfully assigned
            // result.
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


        private async Task<JObject> GetEventsModelRESTAsync()
        {
            try
            {
                string url = $"{GlobalProperties.WebApiURL}CacheData/atmlist";

                // Any {0} in the joined constants is replaced by an empty string; this address is
                // unrelated to the cache key built above.
                var uri = new Uri(string.Format(Helpers.Constants.RestUrl + Helpers.Constants.GetBranches + Helpers.Constants.ApiAppend + Helpers.Constants.AppendFormat, string.Empty));

                _client.DefaultRequestHeaders.Add("Accept", "application/json");

                var response = await _client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var initialJson = JsonConvert.DeserializeObject<JArray>(await response.Content.ReadAsStringAsync());
                    _json = new JObject(new JProperty("data", initialJson));

                    // Clearing the key before adding ensures the new 90-day entry replaces the
                    // previous one rather than sitting beside it.
                    Barrel.Current.Empty(url);
                    Barrel.Current.Add(url, _json, TimeSpan.FromDays(90));

                    _validateStatus = true;
                }
                else
                {
                    _validateStatus = false;
                }

                // Runs even after the success check; for a 400 the response body is replaced by
                // the reason phrase and status code, while other non-success codes leave _json
                // unchanged from any earlier call.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    _json = new JObject(new JProperty("Reason", response.ReasonPhrase),
                        new JProperty("StatusCode", response.StatusCode));

                    _validateStatus = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("                GetBranchLocations:GetFoodBoothsModelRESTAsync " + ex.Message);
                _validateStatus = false;
                Crashes.TrackError(ex);
            }

            // Response always mirrors the return value, including a stale or null _json after a
            // failure.
            Response = _json;
            return _json;
        }
    }
}
