/*
 * Serves the event schedule's entry page. A day button's string parameter is stored in
 * GlobalProperties.SelectedDayEvents and the day list page is pushed. The ATM map and
 * notifications buttons log analytics and then navigate.
 */
using System.Collections.Generic;
using FendeLor.Helpers;
using FendeLor.Views;
using MvvmHelpers;
using Xamarin.Forms;
using FendeLor.Views.MapsViews;

namespace FendeLor.ViewModels
{
	public class EventsViewModel: BaseViewModel
	{
		public Command SelectDayCmd => new Command<string>((string day) => {
			// Must be set before the push, because EventsDayListViewModel reads and clears this
			// value when it is constructed.
			GlobalProperties.SelectedDayEvents = day;
			Application.Current.MainPage.Navigation.PushAsync(new EventsDayListView());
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
		private void SendAnalyticsOut(string buttonClicked)
		{
			Microsoft.AppCenter.Analytics.Analytics.TrackEvent("HomePage Buttons", new Dictionary<string, string> { { "Selected", buttonClicked } });
		}
		public EventsViewModel()
		{
		}
		#endregion
	}
}
