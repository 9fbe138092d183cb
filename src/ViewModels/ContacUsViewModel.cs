/*
 * Backs the contact page. One command dials a phone number through a tel: URI, two commands open
 * websites in the browser, and two shared buttons log an analytics event before pushing the ATM
 * map or the notifications list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Essentials;
using Microsoft.AppCenter.Analytics;
using FendeLor.Views.MapsViews;

namespace FendeLor.ViewModels
{
	public class ContacUsViewModel: BaseViewModel
	{
		public ContacUsViewModel()
		{
		}
		//phone
		public ICommand ContactUsClicked =>
			   new Command(() =>
			   {
				   // Device.OpenUri passes the tel: scheme to the platform, which opens the
				   // dialer.
				   Device.OpenUri(new Uri("tel:1(555)555-0100"));
			   }); 
		//site
		public ICommand ViewOurSiteClicked =>
			   new Command(async () =>
			   {
				   // SystemPreferred lets the platform choose its in-app browser view.
				   await Browser.OpenAsync("https://www.festival-site.example/", BrowserLaunchMode.SystemPreferred);
			   });
		//visitnorsalia
		public ICommand VisitNorsaliaClicked =>
			   new Command(async () =>
			   {
				   await Browser.OpenAsync("https://www.visitor-guide.example/", BrowserLaunchMode.SystemPreferred);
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
			Application.Current.MainPage.Navigation.PushAsync(new Views.NotificationsListView());
		});
		/// <summary>
		/// Uses the same event name as the other pages' buttons, so their clicks are counted
		/// together.
		/// </summary>
		private void SendAnalyticsOut(string buttonClicked)
		{
			Analytics.TrackEvent("HomePage Buttons", new Dictionary<string, string> { { "Selected", buttonClicked } });
		}
		#endregion
	}
}
