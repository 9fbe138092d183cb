/*
 * Loads the bear list, lets the user filter it by title, and opens a details page for the bear
 * picked. The constructor starts GetCacheData without awaiting it. If the barrel entry has not
 * expired, the cached JSON is shown first and then replaced by a server fetch. If it has expired,
 * only the server fetch runs. PopulateDataPoints parses the "data" array into the bound Items and
 * into GlobalProperties.NorsaliaBears. The results field keeps the last parsed object for
 * SearchCommand, so a search before any load throws, and that error is caught and reported.
 */
using FendeLor.Helpers;
using FendeLor.Models;
using FendeLor.Views;
using FendeLor.Views.MapsViews;
using MonkeyCache.SQLite;
using MvvmHelpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FendeLor.ViewModels
{
	public class BearOFairPageViewModel : BaseViewModel
	{
		#region Properties
		/// <summary>
		/// Last parsed response: set by GetDataFromServer and PopulateDataPoints, and read by
		/// SearchCommand.
		/// </summary>
		private JObject results;
		/// <summary>
		/// Raw JSON that PopulateDataPoints parses, taken either from the barrel or from the server
		/// results.
		/// </summary>
		private string _json;
		private string searchText = string.Empty;
		public string SearchText
		{
			get { return searchText; }
			set { SetProperty(ref searchText, value); }
		}

		private NorsaliaBear selectdItem;

		public NorsaliaBear SelectdItem
		{
			get { return selectdItem; }
			// Picking a row stores the bear globally and pushes the details page. The setter then
			// resets itself to null so the same row can be tapped again; that nested call skips
			// navigation.
			set
			{
				SetProperty(ref selectdItem, value);
				if (value != null)
				{
					GlobalProperties.BearSelected = SelectdItem;
					Application.Current.MainPage.Navigation.PushAsync(new BearOFairDetailsPage());
					SelectdItem = null;
				}
			}
		}

		private ObservableCollection<NorsaliaBear> items;

		public ObservableCollection<NorsaliaBear> Items
		{
			get { return items; }
			set { SetProperty(ref items, value); }
		}

		private bool bearsIsRefreshing;
		public bool BearsIsRefreshing
		{
			get
			{
				return bearsIsRefreshing;
			}
			set
			{
				SetProperty(ref bearsIsRefreshing, value);
			}
		}
		public ICommand refreshBears { get; private set; }
		/// <summary>
		/// Each read builds a new Command through RefreshBearsAsync.
		/// </summary>
		public ICommand RefreshBears => RefreshBearsAsync;
		#endregion
		public BearOFairPageViewModel()
		{
			BearsIsRefreshing = false;
			GetCacheData();
		}
		public Command RefreshBearsAsync =>
			   new Command(async () =>
			   {
				   try
				   {
					   BearsIsRefreshing = true;
					   await GetCacheData();
					   // GetCacheData catches its own exceptions, so this line is reached whenever
					   // the await finishes.
					   BearsIsRefreshing = false;
				   }
				   catch (Exception ex)
				   {
					   Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
				   }
			   });
		private async Task GetCacheData()
		{
			try
			{
				// The application id has to be set before Barrel.Current is used.
				Barrel.ApplicationId = "MelveTia";
				string url = String.Format("{0}CacheData/Bears", GlobalProperties.WebApiURL);
				// An expired entry is not read at all, so the user waits for the server. A live
				// entry is shown at once and refreshed afterwards.
				if (Barrel.Current.IsExpired(key: url))
				{
					await GetDataFromServer();
				}
				else
				{
					_json = Barrel.Current.Get<String>(key: url);
					await PopulateDataPoints();
					await GetDataFromServer();
				}
			}
			catch (Exception ex)
			{
				Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
			}
		}
		private async Task GetDataFromServer()
		{
			try
			{
				GetBearsModel bears = new GetBearsModel();
				await bears.Execute();
				// The list changes only when the response validates; otherwise the current Items
				// stay as they are.
				if (bears.Validate())
				{
					results = bears.GetResults();
					// Converting back to text lets cached and fetched data go through the same
					// parse in PopulateDataPoints.
					_json = results.ToString();
					await PopulateDataPoints();
				}
			}
			catch (Exception ex)
			{
				Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
			}
		}
		/// <summary>
		/// Rebuilds both the bound Items and the shared GlobalProperties.NorsaliaBears from _json;
		/// a blank string leaves both untouched.
		/// </summary>
		public async Task PopulateDataPoints()
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(_json))
				{
					results = JsonConvert.DeserializeObject<JObject>(_json);
					Items = new ObservableCollection<NorsaliaBear>();
					GlobalProperties.NorsaliaBears = new ObservableCollection<NorsaliaBear>();
					// Each entry needs all five fields. A missing field or a non-numeric
					// coordinate throws, the catch below takes it, and Items keeps the bears added
					// so far.
					foreach (var Titem in results["data"])
					{
						var img = Titem["field_bear_image"];
						var lat = Titem["field_bear_latitude"];
						var lng = Titem["field_bear_longitude"];
						var title = Titem["title"];
						var description = Titem["field_bear_description"];
						GlobalProperties.NorsaliaBears.Add(new NorsaliaBear() { Name = title.ToString(), Latitude = (double)lat, Longitude = (double)lng, ImageUrl = img.ToString(), Description = description.ToString() });
						// A second instance is created, so the shared global list and the bound
						// list hold separate objects.
						Items.Add(new NorsaliaBear() { Name = title.ToString(), Latitude = (double)lat, Longitude = (double)lng, ImageUrl = img.ToString(), Description = description.ToString() });
					}
				}
			}
			catch (Exception ex)
			{
				Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
			}
		}
		/// <summary>
		/// Matches titles by case-insensitive substring: "gri" matches "Grizzly". An empty
		/// SearchText matches every title.
		/// </summary>
		public Command SearchCommand =>
			   new Command(() =>
			   {
				   try
				   {
					   Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Tabbed Link", new Dictionary<string, string> { { "Category", "Bear-o-Fair" }, { "Search", SearchText } });
					   // A fresh collection replaces Items, so the binding sees a single change
					   // instead of one per removal.
					   Items = new ObservableCollection<NorsaliaBear>();
					   // Searches results, which PopulateDataPoints sets from the cached or fetched
					   // list.
					   foreach (var item in results["data"])
					   {
						   if (item["title"].ToString().ToLower().Contains(SearchText.ToLower()))
						   {
							   var img = item["field_bear_image"];
							   var lat = item["field_bear_latitude"];
							   var lng = item["field_bear_longitude"];
							   var title = item["title"];
							   var description = item["field_bear_description"];
							   Items.Add(new NorsaliaBear() { Name = title.ToString(), Latitude = (double)lat, Longitude = (double)lng, ImageUrl = img.ToString(), Description = description.ToString() });
						   }
					   }
				   }
				   catch (Exception ex)
				   {
					   Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
				   }
			   });

		#region Button Links
		public Command FindAtmCmd => new Command(() =>
		{
			SendAnalyticsOut("ATM Map");
			Application.Current.MainPage.Navigation.PushAsync(new AtmMapView());
		});
		public Command MessagesCmd => new Command(() =>
		{
			SendAnalyticsOut("Notifications Page Clicked");
			Application.Current.MainPage.Navigation.PushAsync(new NotificationsListView());
		});
		/// <summary>
		/// Both navigation buttons log under the same event name and differ only in the "Selected"
		/// value.
		/// </summary>
		private void SendAnalyticsOut(string buttonClicked)
		{
			Microsoft.AppCenter.Analytics.Analytics.TrackEvent("HomePage Buttons", new Dictionary<string, string> { { "Selected", buttonClicked } });
		}
		#endregion
	}
}
