/*
 * Shows the events for one chosen day and lets four stage checkboxes narrow them. The constructor
 * reads the day from GlobalProperties and then loads data, cache first, with a server fetch
 * afterwards. PopulateList parses every event, keeps those whose "M/dd" date text contains the
 * day, and stores them in HoldingList. CreateStageSearch then builds Items from HoldingList.
 * FilterEventsCkCmd runs that filter again without reparsing, so ticking boxes is cheap.
 */
using System;
using MvvmHelpers;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using FendeLor.Helpers;
using FendeLor.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using FendeLor.Views;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using FendeLor.Views.MapsViews;

namespace FendeLor.ViewModels
{
	public class EventsDayListViewModel: BaseViewModel
	{
		public JObject results { get; private set; }
		private string _json { get; set; }
		/// <summary>
		/// The day's events before any stage filter is applied; it is replaced on every
		/// PopulateList.
		/// </summary>
		public ObservableCollection<Event> HoldingList { get; private set; }
		private string _EventDay;
		private int selectedRadioIndex;
		private ObservableCollection<Event> _Items;
		private Event _ItemSelected;
		/// <summary>
		/// Checkbox states. Each one selects a single venue term in CreateStageSearch.
		/// </summary>
		private bool _OptionOne;
		private bool _OptionTwo;
		private bool _OptionThree;
		private bool _OptionFour;
		public EventsDayListViewModel()
		{
			HoldingList = new ObservableCollection<Event>();
			EventDay = GlobalProperties.SelectedDayEvents;
			// The global is read once and cleared. A later instance built without a new day gets a
			// null EventDay, so CreateEventDayList returns an empty list.
			GlobalProperties.SelectedDayEvents = null;
			// Not awaited: the lists fill in later through property change notifications.
			GetCacheData();
		}
		#region Getters and Setters
		public string EventDay
		{
			get { return _EventDay; }
			set
			{
				SetProperty(ref _EventDay, value);
			}
		}
		public int SelectedRadioIndex
		{
			get { return selectedRadioIndex; }
			set
			{
				SetProperty(ref selectedRadioIndex, value);
			}
		}
		public ObservableCollection<Event> Items
		{
			get { return _Items; }
			set { SetProperty(ref _Items, value); }
		}
		public Event objItemSelected
		{
			get
			{
				return _ItemSelected;
			}

			set
			{
				// Same pattern as the bear list: store the event globally, push the details page,
				// then reset to null so the same row can be chosen again.
				SetProperty(ref _ItemSelected, value);
				if (value != null)
				{
					GlobalProperties.EventSelected = objItemSelected;
					Application.Current.MainPage.Navigation.PushAsync(new EventsDetailsView());
					objItemSelected = null;
				}
			}
		}
		public bool OptionOne
		{
			get { return _OptionOne; }
			set { SetProperty(ref _OptionOne, value); }
		}
		public bool OptionTwo
		{
			get { return _OptionTwo; }
			set { SetProperty(ref _OptionTwo, value); }
		}
		public bool OptionThree
		{
			get { return _OptionThree; }
			set { SetProperty(ref _OptionThree, value); }
		}
		public bool OptionFour
		{
			get { return _OptionFour; }
			set { SetProperty(ref _OptionFour, value); }
		}
		#endregion
		#region Data Methods
		private async Task GetCacheData()
		{
			try
			{
				MonkeyCache.SQLite.Barrel.ApplicationId = "MelveTia";
				string url = String.Format("{0}CacheData/Events", GlobalProperties.WebApiURL);
				// An expired entry goes straight to the server. Otherwise the cached day list is
				// shown first and then refreshed.
				if (MonkeyCache.SQLite.Barrel.Current.IsExpired(key: url))
				{
					await GetEvents();
				}
				else
				{
					_json = MonkeyCache.SQLite.Barrel.Current.Get<string>(key: url);
					PopulateList();
					await GetEvents();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("                EventsDayListViewModel:GetCacheData "+ex.Message);
				Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
			}
		}
		private async Task GetEvents()
		{
			try
			{
				GetEventsModel events = new GetEventsModel();
				await events.Execute();
				// The list is rebuilt only when the response validates.
				if (events.Validate())
				{
					results = events.GetResults();
					_json = results.ToString();
					PopulateList();
				}
				
			}
			catch (Exception ex)
			{
				Console.WriteLine("                EventsDayListViewModel:GetEvents "+ex.Message);
				Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
			}
		}
		/// <summary>
		/// Parses every event, then keeps only those whose date text contains EventDay; HoldingList
		/// keeps that day list as the unfiltered base for stage filters, and the ticked stages are
		/// applied to it again.
		/// </summary>
		private void PopulateList()
		{
			try
			{
				var m = JsonConvert.DeserializeObject<JObject>(_json);
				// Items is cleared before parsing. If any event fails to parse, Items stays empty
				// while HoldingList keeps its previous contents.
				Items = new ObservableCollection<Event>();
				ObservableCollection<Event> AllEvents = new ObservableCollection<Event>();
				foreach (var Ditem in m["data"])
				{
					var nodeId = Ditem["nid"];
					// The cast throws if the field is missing or not a date, which aborts the
					// whole list.
					DateTime dt = (DateTime)Ditem["field_event_date"];
					AllEvents.Add(new Event()
					{
						EventDescription = (string)Ditem["field_event_description"],
						EventStartTime = (string)Ditem["field_event_start_time"],
						EventEndTime = (string)Ditem["field_event_end_time"],
						EventTitle = (string)Ditem["title"],
						EventLat = (double)Ditem["field_event_latitude"],
						EventLong = (double)Ditem["field_event_longitude"],
						EventDate = dt.ToString("M/dd", CultureInfo.InvariantCulture),
						EventImage = (string)Ditem["field_event_image"],
						EventVenue = (string)Ditem["field_event_venue"]
					});
				}
				List<Event> FilteredDataList = CreateEventDayList(EventDay, AllEvents);
				ObservableCollection<Event> FilterList = new ObservableCollection<Event>();
				FilteredDataList.ForEach(x => { FilterList.Add(x); });
				HoldingList = FilterList;
				// Applies the current checkbox state again, so a refresh keeps the user's stage
				// filter.
				CreateStageSearch(OptionOne, OptionTwo, OptionThree, OptionFour);
			}
			catch (Exception ex)
			{
				// Errors here are written to the console only; they are not sent to crash
				// tracking.
				Console.WriteLine("                EventsDayListViewModel:PopulateList "+ex.Message);
			}
		}
		#endregion
		public Command FilterEventsCkCmd => new Command(() =>
		{
			CreateStageSearch(OptionOne, OptionTwo, OptionThree, OptionFour);
		});
		/// <summary>
		/// For each ticked flag, in the fixed order one to four, appends the HoldingList events
		/// whose venue contains that flag's term, ignoring case. An event whose venue contains two
		/// ticked terms is added twice. A null venue throws before Items is assigned, so Items
		/// keeps its old value.
		/// </summary>
		private void CreateStageSearch(bool stageOne, bool stageTwo, bool stageThree, bool stageFour)
		{
			ObservableCollection<Event> FilterList = new ObservableCollection<Event>();
			try
			{
				if (stageOne)
				{
					string term = "Courthouse Stage";
					var total = from X in HoldingList
								where (X.EventVenue.ToLower().Contains(term.ToLower()))
								select X;
					if (total.Any())
					{
						total.ToList().ForEach(x => { FilterList.Add(x); });
					}
				}
				if (stageTwo)
				{
					string term = "City Park Stage";
					var total = from X in HoldingList
								where (X.EventVenue.ToLower().Contains(term.ToLower()))
								select X;
					if (total.Any())
					{
						total.ToList().ForEach(x => { FilterList.Add(x); });
					}
				}
				if (stageThree)
				{
					string term = "Other";
					var total = from X in HoldingList
								where (X.EventVenue.ToLower().Contains(term.ToLower()))
								select X;
					if (total.Any())
					{
						total.ToList().ForEach(x => { FilterList.Add(x); });
					}
				}
				if (stageFour)
				{
					string term = "Expo Stage";
					var total = from X in HoldingList
								where (X.EventVenue.ToLower().Contains(term.ToLower()))
								select X;
					if (total.Any())
					{
						total.ToList().ForEach(x => { FilterList.Add(x); });
					}
				}
				// With a stage ticked, even an empty result is shown.
				if ((FilterList.Count > 0) || stageOne || stageTwo || stageThree || stageFour)
				{
					Items = FilterList;
				}
				else
				{
					// No stage ticked: the whole day list is shown.
					Items = HoldingList;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("                EventsDayListViewModel:CreateStageSearch "+ex.Message);
			}
		}
		/// <summary>
		/// Keeps the events whose EventDate contains the term, ignoring case. A term of "7/04"
		/// matches only "7/04", while "7/0" matches every "7/0x" date. Returns an empty list on no
		/// match or on an exception such as a null term.
		/// </summary>
		private List<Event> CreateEventDayList(string term, ObservableCollection<Event> dayEvents)
		{
			List<Event> FilterList = new List<Event>();
			try
			{
				var total = from X in dayEvents
							where (X.EventDate.ToLower().Contains(term.ToLower()))
							select X;
				if (total.Any())
				{
					FilterList = total.ToList();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("                EventsDayListViewModel:CreateEventDayList "+ex.Message);
			}
			return FilterList;
		}
	}
}
