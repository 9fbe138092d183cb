/*
 * Fetches the bears list over HTTP, wraps the returned JSON array as {"data": [...]}, and stores
 * it in the MonkeyCache barrel for 90 days so it can be read back later. Execute runs the request,
 * after which Validate reports whether that request succeeded and GetResults returns the same
 * JObject Execute returned. All three share instance fields, so Validate and GetResults only
 * reflect a request once Execute has been awaited.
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
    public class GetBearsModel
    {
        /// <summary>
        /// Each instance owns its own client; a request that runs past 15 seconds throws and is
        /// handled by the catch below, leaving the status false.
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
                _currentTask = await GetBearsModelRESTAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            // If the request threw, this still holds the value from the previous call, or null on
            // a first call.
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

        private async Task<JObject> GetBearsModelRESTAsync()
        {
            string url = $"{GlobalProperties.WebApiURL}CacheData/Bears";

            try
            {
                // string.Format fills any {0} in the joined constants with an empty string. The
                // cache key above is built separately from GlobalProperties, so it need not match
                // this request address.
                var uri = new Uri(string.Format(Helpers.Constants.RestUrl + Helpers.Constants.GetBears + Helpers.Constants.ApiAppend + Helpers.Constants.AppendFormat, string.Empty));

                _client.DefaultRequestHeaders.Add("Accept", "application/json");            

                var response = await _client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var initialJson = JsonConvert.DeserializeObject<JArray>(await response.Content.ReadAsStringAsync());
                    _json = new JObject(new JProperty("data", initialJson));

                    // Emptying first replaces any older entry under the same key, so the barrel
                    // holds only the latest list.
                    Barrel.Current.Empty(url);
                    Barrel.Current.Add(url, _json, TimeSpan.FromDays(90));

                    _validateStatus = true;
                }
                else
                {
                    _validateStatus = false;
                }

                // Checked after the success branch: a 400 swaps the body for a Reason/StatusCode
                // object. Other failures keep _json as it was, so Response can still hold data
                // from an earlier successful call on this instance.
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
