/*
 * Fills the event details page from GlobalProperties.EventSelected once, at construction. The page
 * shows a snapshot, so later changes to the global do not update it. The constructor throws if no
 * event has been selected. Each field is turned into a labelled display string. The ATM map and
 * notifications buttons log an analytics event and then push their pages, as on the other pages.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using MvvmHelpers;
using FendeLor.Helpers;
using FendeLor.Views.MapsViews;

namespace FendeLor.ViewModels
{
	public class EventsDetailsViewModel: BaseViewModel
	{
		private ImageSource eventImage;
		private string eventName;
		private string eventVenue;
		private string eventDesc;
		private string eventStartDate;
		private string eventStartTime;
		private string eventEndTime;
		public EventsDetailsViewModel()
		{
			EventImage = GlobalProperties.EventSelected.EventImage;
			EventName = GlobalProperties.EventSelected.EventTitle;
			EventDesc = GlobalProperties.EventSelected.EventDescription;
			// When the event comes from EventsDayListViewModel, EventDate is already "M/dd", which
			// gives "Date: 7/04".
			EventStartDate = "Date: " + GlobalProperties.EventSelected.EventDate;
			// Start and end are joined into one label, for example "Time: 7:00 PM - 9:00 PM". The
			// EventEndTime property is left unset here.
			EventStartTime = "Time: " + GlobalProperties.EventSelected.EventStartTime + " - " + GlobalProperties.EventSelected.EventEndTime;
			// A null venue produces "Venue: " with nothing after it, because string concatenation
			// treats null as empty.
			EventVenue = "Venue: " + GlobalProperties.EventSelected.EventVenue; 
		}

		public ImageSource EventImage
		{
			get { return eventImage; }
			set { SetProperty(ref eventImage, value); }
		}

		public string EventName
		{
			get { return eventName; }
			set { SetProperty(ref eventName, value); }
		}

		public string EventVenue
		{
			get { return eventVenue; }
			set { SetProperty(ref eventVenue, value); }
		}

		public string EventDesc
		{
			get { return eventDesc; }
			set { SetProperty(ref eventDesc, value); }
		}

		public string EventStartDate
		{
			get { return eventStartDate; }
			set { SetProperty(ref eventStartDate, value); }
		}

		public string EventStartTime
		{
			get { return eventStartTime; }
			set { SetProperty(ref eventStartTime, value); }
		}

		public string EventEndTime
		{
			get { return eventEndTime; }
			set { SetProperty(ref eventEndTime, value); }
		}
		#region Button Links
		public Command FindAtmCmd => new Command(() =>
		{
			SendAnalyticsOut("ATM Map");
			Application.Current.MainPage.Navigation.PushAsync(new AtmMapView());
		});
		public Command MessagesCmd => new Command(() =>
		{
			SendAnalyticsOut("Notifications Page Clicked");
			Application.Current.MainPage.Navigation.PushAsync(new Views.NotificationsListView());
		});
		private void SendAnalyticsOut(string buttonClicked)
		{
			Microsoft.AppCenter.Analytics.Analytics.TrackEvent("HomePage Buttons", new Dictionary<string, string> { { "Selected", buttonClicked } });
		}
		#endregion

	}
}
