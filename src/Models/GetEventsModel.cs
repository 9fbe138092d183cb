/*
 * Downloads the events list, stores it as {"data": [...]} in the barrel for 90 days, and exposes
 * the outcome through Validate and GetResults. Execute must be awaited first; the status flag, the
 * JSON and Response are instance fields written by the private request method and read by the two
 * accessors.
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
    public class GetEventsModel
    {
        /// <summary>
        /// Requests slower than 15 seconds throw and end up in the catch with the status set to
        /// false.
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
                Crashes.TrackError(ex);
            }
            // Null when the first call threw; the private method catches its own errors, so this
            // catch is rarely reached.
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
                string url = $"{GlobalProperties.WebApiURL}CacheData/Events";

                // The request URL comes from constants, with any {0} placeholder formatted to an
                // empty string.
                var uri = new Uri(string.Format(Helpers.Constants.RestUrl + Helpers.Constants.GetEvents + Helpers.Constants.ApiAppend + Helpers.Constants.AppendFormat, string.Empty));

                _client.DefaultRequestHeaders.Add("Accept", "application/json");

                var response = await _client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var initialJson = JsonConvert.DeserializeObject<JArray>(await response.Content.ReadAsStringAsync());
                    _json = new JObject(new JProperty("data", initialJson));

                    // The old cache entry is removed first so the new 90-day entry fully replaces
                    // it.
                    Barrel.Current.Empty(url);
                    Barrel.Current.Add(url, _json, TimeSpan.FromDays(90));

                    _validateStatus = true;
                }
                else
                {
                    _validateStatus = false;
                }

                // A 400 replaces _json with a Reason/StatusCode object; any other failure keeps
                // the previous _json, which may be data from an earlier success.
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
