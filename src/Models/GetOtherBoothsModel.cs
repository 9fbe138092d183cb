/*
 * Fetches the other-booths list, wraps the JSON array as an object with one data property, and
 * caches it in the MonkeyCache barrel under RestUrl plus CacheData/OtherBooths for 90 days,
 * replacing any earlier entry. Execute returns the same object that GetResults later gives, and
 * Validate tells whether the fetch succeeded. Exceptions are reported to App Center Crashes, not
 * rethrown.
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
    public class GetOtherBoothsModel
    {
        HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        bool _validateStatus;
        JObject _json;
        JObject _currentTask;

        public JObject Response { get; set; }

        public async Task<JObject> Execute()
        {
            try
            {
                _currentTask = await GetOtherBoothsModelRESTAsync();

            }
            catch (Exception ex)
            {

                Crashes.TrackError(ex);
            }

            return _currentTask;

        }
        /// <summary>
        /// Returns false until an Execute call succeeds, and false again after any later failure.
        /// </summary>
        public bool Validate()
        {
            return (_validateStatus);
        }
        public JObject GetResults()
        {
            return (Response);
        }


        private async Task<JObject> GetOtherBoothsModelRESTAsync()
        {
            try
            {

                // The address is the base + other_booth/api/v2/?_format=json; the format string
                // has no placeholders, so the empty argument is unused.
                var uri = new Uri(string.Format(Helpers.Constants.RestUrl + Helpers.Constants.GetOtherBooths + Helpers.Constants.ApiAppend + Helpers.Constants.AppendFormat, string.Empty));
                _client.DefaultRequestHeaders.Add("Accept", "application/json");

                HttpResponseMessage response = await _client.GetAsync(uri);

                string url = string.Format("{0}" + "CacheData/" + "OtherBooths", Helpers.Constants.RestUrl);


                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();



                    // Non-array JSON throws here, so the catch reports it and the cache keeps its
                    // old entry.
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
                // On a 400, _json carries the reason phrase and status code instead of data; other
                // failures keep the previous _json.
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
