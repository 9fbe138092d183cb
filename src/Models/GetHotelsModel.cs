/*
 * Requests the hotel list, caches it as {"data": [...]} for 90 days under a CacheData/Hotels key,
 * and records whether the request succeeded. LodgingViewModel creates an instance, awaits Execute,
 * checks Validate and reads GetResults; the cache entry written here is the one that view model
 * reads on startup before calling the network again.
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
    public class GetHotelsModel
    {
        /// <summary>
        /// A 15-second timeout on this instance's client; a timeout throws and is caught below.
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
                _currentTask = await GetHotelsModelRESTAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // On a first call that threw, this returns null.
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


        private async Task<JObject> GetHotelsModelRESTAsync()
        {
            try
            {
                string url = $"{GlobalProperties.WebApiURL}CacheData/Hotels";

                // Formats any {0} in the combined constants with an empty string; this address is
                // separate from the cache key.
                var uri = new Uri(string.Format(Helpers.Constants.RestUrl + Helpers.Constants.GetLodging + Helpers.Constants.ApiAppend + Helpers.Constants.AppendFormat, string.Empty));

                _client.DefaultRequestHeaders.Add("Accept", "application/json");

                var response = await _client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var initialJson = JsonConvert.DeserializeObject<JArray>(await response.Content.ReadAsStringAsync());
                    _json = new JObject(new JProperty("data", initialJson));

                    // The key is emptied before adding so the barrel holds only the newest hotel
                    // list.
                    Barrel.Current.Empty(url);
                    Barrel.Current.Add(url, _json, TimeSpan.FromDays(90));

                    _validateStatus = true;
                }
                else
                {
                    _validateStatus = false;
                }

                // Applies after the success check: a 400 stores reason and status code instead of
                // data, while other failures keep whatever _json held before.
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
