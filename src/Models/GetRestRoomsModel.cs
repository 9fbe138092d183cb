/*
 * Retrieves the restroom list and keeps it in the MonkeyCache barrel under RestUrl plus
 * CacheData/RestRooms for 90 days, wrapped as an object whose data property is the received array.
 * Callers await Execute, which returns that wrapped object or the 400 details, and may then use
 * Validate and GetResults, which report the same outcome. Timeouts after 15 seconds, network
 * errors and malformed bodies are all caught and sent to App Center Crashes.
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
    public class GetRestRoomsModel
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
                 _currentTask = await GetRestRoomsModelRESTAsync();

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


        private async Task<JObject> GetRestRoomsModelRESTAsync()
        {
            string url = string.Format("{0}" + "CacheData/" + "RestRooms", Helpers.Constants.RestUrl);

            try
            {
              
                // Requests the base + bathroom/api/v2/?_format=json, with the bathroom name coming
                // from GetRestrooms.
                var uri = new Uri(string.Format(Helpers.Constants.RestUrl + Helpers.Constants.GetRestrooms + Helpers.Constants.ApiAppend + Helpers.Constants.AppendFormat, string.Empty));
                _client.DefaultRequestHeaders.Add("Accept", "application/json");

                HttpResponseMessage response = await _client.GetAsync(uri);

             
        
                   
                    
                

                

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();



                    var Data = JsonConvert.DeserializeObject<JArray>(content);


                    _json = new JObject(new JProperty("data", Data));


                    // Emptying and then adding replaces the stored list, so the barrel holds only
                    // the newest successful download.
                    Barrel.Current.Empty(key: url);
                    Barrel.Current.Add(key: url, data: _json, expireIn: TimeSpan.FromDays(90));

                    _validateStatus = true;
                }
                else
                {
                    _validateStatus = false;



                }
                // A 400 sets _json to the reason and status code; any other failing status leaves
                // _json unchanged, so Response still holds the previous call's result or null.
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
            // Response is set even after a caught exception.
            Response = _json;
            return _json;
        }
    }
}
