/*
 * Shows the hotel list: on creation it draws from the barrel cache if an unexpired entry exists,
 * then refreshes from the network through GetHotelsModel. Both paths leave the list as a JSON
 * string in _json, and PopulateHotels parses that string into results and rebuilds Items. The
 * refresh command repeats the network load, and the search command filters the last parsed results
 * by title. Selecting a hotel stores it in GlobalProperties and pushes the details page.
 */
using FendeLor.Helpers;
using FendeLor.Models;
using FendeLor.Views;
using MonkeyCache.SQLite;
using MvvmHelpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Microsoft.AppCenter.Crashes;

[assembly: Xamarin.Forms.Dependency(typeof(FendeLor.ViewModels.LodgingViewModel))]
namespace FendeLor.ViewModels
{
    public class LodgingViewModel : BaseViewModel
    {
        JObject results;
        /// <summary>
        /// Serialized form of the hotel list; PopulateHotels reads only this field, so it must be
        /// set before that call.
        /// </summary>
        string _json;

        #region Your Property fields defined

        string searchText = string.Empty;
        public string SearchText
        {
            get { return searchText; }
            set { SetProperty(ref searchText, value); }
        }



        Hotel _ItemSelected;
        public Hotel objItemSelected
        {
            get { return _ItemSelected; }

            // Setting a non-null hotel stores it globally and pushes the details page without
            // awaiting the navigation.
            set
            {
                SetProperty(ref _ItemSelected, value);
                if (value != null)
                {

                    GlobalProperties.HotelSelected = objItemSelected;
                    Application.Current.MainPage.Navigation.PushAsync(new HotelDetailsView());
                    // Re-enters this setter with null, which only records null, so the selection
                    // is cleared after each navigation.
                    objItemSelected = null;
                }

            }
        }

        public ObservableCollection<Hotel> Items { get => items; set => SetProperty(ref items, value); }
        ObservableCollection<Hotel> items;


        bool hotelsIsRefreshing;
        public bool HotelsIsRefreshing
        {
            get { return hotelsIsRefreshing; }
            set { SetProperty(ref hotelsIsRefreshing, value); }
        }





        #endregion Property fields




        //Execution event on launch
        public LodgingViewModel()
        {
            // Not awaited: the constructor returns while loading continues, and the flag below is
            // set before loading has finished.
            GetCacheData();
            HotelsIsRefreshing = false;

        }

        async Task GetCacheData()
        {
            try
            {
                // The barrel application id is set before Barrel.Current is used, so this is the
                // first step.
                Barrel.ApplicationId = "MelveTia";
                string url = $"{GlobalProperties.WebApiURL}CacheData/Hotels";

                // On an expired entry only the network is tried; otherwise the cached list is
                // shown first and then replaced by fresh data if the request succeeds.
                if (Barrel.Current.IsExpired(url))
                {
                    await GetHotels();
                }
                else
                {
                    _json = Barrel.Current.Get<string>(url);
                    await PopulateHotels();
                    await GetHotels();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        async Task GetHotels()
        {
            try
            {
                // A new model, and so a new HttpClient, is created for each load.
                var hotels = new GetHotelsModel();

                await hotels.Execute();

                if (hotels.Validate())
                {
                    results = hotels.GetResults();
                    // The parsed result is turned back into a string because PopulateHotels takes
                    // its input from _json.
                    _json = results.ToString();
                    await PopulateHotels();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public async Task PopulateHotels()
        {
            try
            {

                // An empty or whitespace _json leaves Items unchanged.
                if (!string.IsNullOrWhiteSpace(_json))
                {
                    results = JsonConvert.DeserializeObject<JObject>(_json);
                    // Items is replaced by a new collection, not cleared, so bindings receive a
                    // property change.
                    Items = new ObservableCollection<Hotel>();

                    foreach (var item in results["data"])
                    {
                        var HotelName = item["field_hotel_name"];
                        var HotelDesc = item["field_hotel_description"];
                        var HotelPhone = item["field_hotel_phone_number"];
                        var HotelStreet = item["field_hotel_street"];
                        var HotelCity = item["field_hotel_city"];
                        var HotelState = item["field_hotel_state"];
                        var HotelZip = item["field_hotel_zip_code"];
                        var HotelImageURL = item["field_hotel_image"];
                        var Lat = item["field_hotel_latitude"];
                        var Lon = item["field_hotel_longitu"];

                        // A missing key yields a null token, so ToString or the double cast
                        // throws; the catch then leaves Items holding only the hotels added before
                        // that entry.
                        Items.Add(new Hotel { HotelName = HotelName.ToString(), HotelDesc = HotelDesc.ToString(), HotelPhoneNumber = HotelPhone.ToString(), HotelStreet = HotelStreet.ToString(), HotelState = HotelState.ToString(), HotelCity = HotelCity.ToString(), HotelZip = HotelZip.ToString(), ImageUrl = HotelImageURL.ToString(), Latitude = (double)Lat, Longitude = (double)Lon });
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        #region Refresh Hotels
        // Command RefreshHotels
        public ICommand refreshHotels { get; private set; }
        /// <summary>
        /// Each read builds a new Command through RefreshHotelsAsync.
        /// </summary>
        public ICommand RefreshHotels => RefreshHotelsAsync;
        public Command RefreshHotelsAsync
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // GetHotels catches its own errors, so the flag is normally reset on the
                        // next line even when loading fails.
                        HotelsIsRefreshing = true;
                        await GetHotels();
                        HotelsIsRefreshing = false;
                    }
                    catch (Exception ex)
                    {
                        HotelsIsRefreshing = false;

                        Crashes.TrackError(ex);
                    }

                });
            }
        }

        // Command Search
        public Command SearchCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        Items = new ObservableCollection<Hotel>();

                        // Searches the last parsed results, so it throws and is caught when no
                        // list has loaded yet. An empty SearchText matches every title, since
                        // Contains("") is true.
                        foreach (var item in results["data"])
                        {
                            // Matching ignores case.
                            if (item["title"].ToString().ToLower().Contains(SearchText.ToLower()))
                            {
                                var title = item["nid"];
                                var HotelName = item["field_hotel_name"];
                                var HotelDesc = item["field_hotel_description"];
                                var HotelPhone = item["field_hotel_phone_number"];
                                var HotelStreet = item["field_hotel_street"];
                                var HotelCity = item["field_hotel_city"];
                                var HotelState = item["field_hotel_state"];
                                var HotelZip = item["field_hotel_zip_code"];
                                var HotelImageURL = item["field_hotel_image"];
                                var Lat = item["field_hotel_latitude"];
                                var Lon = item["field_hotel_longitu"];

                                Items.Add(new Hotel { HotelName = HotelName.ToString(), HotelDesc = HotelDesc.ToString(), HotelPhoneNumber = HotelPhone.ToString(), HotelStreet = HotelStreet.ToString(), HotelState = HotelState.ToString(), HotelCity = HotelCity.ToString(), HotelZip = HotelZip.ToString(), ImageUrl = HotelImageURL.ToString(), Latitude = (double)Lat, Longitude = (double)Lon });
                            }
                        }

                    }
                    catch (Exception ex)
                    {

                        Crashes.TrackError(ex);
                    }

                });
            }
        }
        #endregion
    }
}
