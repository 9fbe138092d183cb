/*
 * Downloads the notification messages list, wraps the returned JSON array as an object with a
 * single data property, and stores that in the MonkeyCache barrel for 90 days. Callers await
 * Execute, then check Validate and read GetResults for the wrapped object; Execute itself returns
 * the raw response body. Errors go to App Center Crashes and the console rather than being thrown,
 * so a failure shows only as Validate returning false.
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
    public class GetNotificationsModel
    {
        /// <summary>
        /// A request running past 15 seconds throws, and the REST method catches that as a failure.
        /// </summary>
        HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        bool _validateStatus;
        JObject _json;
        string _currentTask;

        public JObject Response { get; set; }

        public async Task<string> Execute()
        {
            try
            {
                _currentTask = await GetNotificationsModelRESTAsync();

            }
            catch (Exception ex)
            {

                Console.WriteLine("                GetNotificationsModelRESTAsync:Execute " + ex.Message);
                Crashes.TrackError(ex);
            } 

            // Holds the body string on success, or an empty string if the request failed before
            // the body was read.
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

        
        private async Task<string> GetNotificationsModelRESTAsync()
        {
            string data = "";

            try
            {
               
                var GetMessages = "messages";

                string url = string.Format("{0}" + "CacheData/" + GetMessages, Helpers.Constants.RestUrl);
               
                // Example: with RestUrl ending in a slash, the request goes to that base plus
                // messages/api/v2/?_format=json.
                var uri = new Uri(string.Format(Helpers.Constants.RestUrl + GetMessages + Helpers.Constants.ApiAppend + Helpers.Constants.AppendFormat, string.Empty));

                _client.DefaultRequestHeaders.Add("Accept", "application/json");

                HttpResponseMessage response = await _client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {

                    data = await response.Content.ReadAsStringAsync();
                    // A body that is not a JSON array throws here; the catch marks failure and
                    // nothing is cached, though data already holds the body and Execute still
                    // returns it.
                    var Data = JsonConvert.DeserializeObject<JArray>(data);

                    _json = new JObject(new JProperty("data", Data));


                    Barrel.Current.Empty(key: url);
                    Barrel.Current.Add(key: url, data: _json, expireIn: TimeSpan.FromDays(90));

                    _validateStatus = true;
                }
                else
                {
                    _validateStatus = false;


                }
                // A 400 swaps _json for the reason phrase and status code; other failing codes
                // leave _json as the previous call left it, which is null on a first call.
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
                Console.WriteLine("                GetNotificationsModel:GetNotificationsModelRESTAsync " + ex.Message);
                _validateStatus = false;
                Crashes.TrackError(ex);
            }
            Response = _json;
            return data;
        }
    }
}
