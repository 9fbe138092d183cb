/*
 * Runs the home page buttons. The Events, Food and Arts buttons each keep, in SecureStorage, the
 * time an ad was last shown, and open an ad modal before their page once enough hours have passed.
 * The Food button also alternates between two ads using a stored "lastVideoViewed" flag. Every
 * command logs its button name through SendAnalyticsOut, and the async commands report exceptions
 * to App Center Crashes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MvvmHelpers;
using Xamarin.Forms;
using FendeLor.Views;
using FendeLor.Views.MapsViews;
using Xamarin.Essentials;
using FendeLor.Views.InformationViews;
using Microsoft.AppCenter.Crashes;
using FendeLor.Helpers;
using Microsoft.AppCenter.Analytics;

namespace FendeLor.ViewModels
{
    public class HomePageViewModel : BaseViewModel
    {
        public Command EventsButtonClicked =>
           new Command(async () =>
           {
               try
               {
                   //Check if interstitial video ad needs to be shown.
                   string eventsLastViewedTimestampString = await SecureStorage.GetAsync("EventsLastViewedTimestamp");
                   // On first use no time is stored, so one 6 hours in the past is saved. Six
                   // hours is more than the 3-hour gap, so the first click always shows the ad.
                   if (eventsLastViewedTimestampString == null)
                   {
                       DateTime eventsLastViewedTimestampDateTime = DateTime.Now.AddHours(-6);
                       eventsLastViewedTimestampString = eventsLastViewedTimestampDateTime.ToString(CultureInfo.InvariantCulture);
                       await SecureStorage.SetAsync("EventsLastViewedTimestamp", eventsLastViewedTimestampString.ToString());

                   }
                   DateTime tDateTime = DateTime.Now;
                   DateTime nowDateTime = DateTime.Now;
                   // The time is written and read in the invariant culture, so a change of the
                   // device's culture between the two does not matter.
                   TimeSpan ts = nowDateTime.Subtract(DateTime.Parse(eventsLastViewedTimestampString, CultureInfo.InvariantCulture));
                   // The stored time changes only when an ad is shown, so the gap counts from the
                   // last ad and not from the last visit. For example, with the last ad at 10:00,
                   // a click at 12:30 gives 2.5 hours and no ad. A click at 13:10 gives about 3.17
                   // hours, so the ad is shown and 13:10 is stored.
                   if (ts.TotalHours > 3)
                   {
                       DateTime dateTimeNow = DateTime.Now;
                       eventsLastViewedTimestampString = dateTimeNow.ToString(CultureInfo.InvariantCulture);
                       // The new time is saved before the modal is pushed.
                       await Xamarin.Essentials.SecureStorage.SetAsync("EventsLastViewedTimestamp", eventsLastViewedTimestampString.ToString());

                       //Open Interstitial Ad
                       await Application.Current.MainPage.Navigation.PushModalAsync(new ImageAdModal("EventsVideoAd"));
                   }

                   // The click is logged, and the page pushed, only after PushModalAsync returns.
                   SendAnalyticsOut("Events");
                   await Application.Current.MainPage.Navigation.PushAsync(new EventsView());
               }
               catch (Exception ex)
               {
                   Crashes.TrackError(ex);
               }
           });

        /// <summary>
        /// Works like the Events button, but with a 1-hour gap and two ads that take turns.
        /// </summary>
        public Command FoodButtonClicked =>
            new Command(async () =>
            {
                try
                {
                    //Check if interstitial video ad needs to be shown.
                    var foodLastViewedTimestampString = await SecureStorage.GetAsync("FoodLastViewedTimestamp");
                    // The seed time 6 hours back is more than the 1-hour gap, so the first click
                    // shows an ad.
                    if (foodLastViewedTimestampString == null)
                    {
                        DateTime arstLastViewedTimestampDateTime = DateTime.Now.AddHours(-6);
                        foodLastViewedTimestampString = arstLastViewedTimestampDateTime.ToString(CultureInfo.InvariantCulture);
                        await SecureStorage.SetAsync("FoodLastViewedTimestamp", foodLastViewedTimestampString.ToString());

                    }
                    // Unlike Events and Arts, this button logs the click before any ad is shown.
                    SendAnalyticsOut("Food & Drink");
                    DateTime tDateTime = DateTime.Now;
                    DateTime nowDateTime = DateTime.Now;
                    TimeSpan ts = nowDateTime.Subtract(DateTime.Parse(foodLastViewedTimestampString, CultureInfo.InvariantCulture));
                    // The ad and the new timestamp both depend on the stored lastVideoViewed
                    // value.
                    if (ts.TotalHours > 1 )
                    {
                        var lastVideoViewed = await SecureStorage.GetAsync("lastVideoViewed");
                        // A null flag is treated like "Vid1". The first ad is the ImageAdModal
                        // "FoodVideoAd" and the flag becomes "Vid2"; the next ad is the
                        // VideoAdModal "FoodVideoAd2" and the flag goes back to "Vid1". Any other
                        // stored value shows no ad and leaves the timestamp as it was, so this
                        // check runs again on every click.
                        if(lastVideoViewed == "Vid1" || lastVideoViewed==null)
                        {
                            //display Vid2
                            DateTime dateTimeNow = DateTime.Now;
                            foodLastViewedTimestampString = dateTimeNow.ToString(CultureInfo.InvariantCulture);
                            await Xamarin.Essentials.SecureStorage.SetAsync("lastVideoViewed", "Vid2");
                            await Xamarin.Essentials.SecureStorage.SetAsync("FoodLastViewedTimestamp", foodLastViewedTimestampString.ToString());

                            //Open Interstitial Ad
                            await Application.Current.MainPage.Navigation.PushModalAsync(new ImageAdModal("FoodVideoAd"));
                        }
                        else if (lastVideoViewed == "Vid2")
                        {
                            //display Vid1
                            DateTime dateTimeNow = DateTime.Now;
                            foodLastViewedTimestampString = dateTimeNow.ToString(CultureInfo.InvariantCulture);
                            await Xamarin.Essentials.SecureStorage.SetAsync("lastVideoViewed", "Vid1");
                            await Xamarin.Essentials.SecureStorage.SetAsync("FoodLastViewedTimestamp", foodLastViewedTimestampString.ToString());

                            //Open Interstitial Ad
                            await Application.Current.MainPage.Navigation.PushModalAsync(new VideoAdModal("FoodVideoAd2"));

                        }
                     }

                    // The booth list is pushed whether or not an ad was shown.
                    await Application.Current.MainPage.Navigation.PushAsync(new FoodBoothsView());
                }

                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            });

        /// <summary>
        /// Works like the Events button, using its own "ArtsLastViewedTimestamp" key and a 3-hour
        /// gap.
        /// </summary>
        public Command ArtsButtonClicked =>
                new Command(async () =>
                {
                    try
                    {
                        //Check if interstitial video ad needs to be shown.
                        var artsLastViewedTimestampString = await SecureStorage.GetAsync("ArtsLastViewedTimestamp");
                        // The same 6-hour seed as Events, so the first click shows the ad.
                        if (artsLastViewedTimestampString == null)
                        {
                            DateTime arstLastViewedTimestampDateTime = DateTime.Now.AddHours(-6);
                            artsLastViewedTimestampString = arstLastViewedTimestampDateTime.ToString(CultureInfo.InvariantCulture);
                            await SecureStorage.SetAsync("ArtsLastViewedTimestamp", artsLastViewedTimestampString.ToString());

                        }
                        DateTime tDateTime = DateTime.Now;
                        DateTime nowDateTime = DateTime.Now;
                        TimeSpan ts = nowDateTime.Subtract(DateTime.Parse(artsLastViewedTimestampString, CultureInfo.InvariantCulture));
                        if (ts.TotalHours > 3)
                        {
                            DateTime dateTimeNow = DateTime.Now;
                            artsLastViewedTimestampString = dateTimeNow.ToString(CultureInfo.InvariantCulture);
                            await Xamarin.Essentials.SecureStorage.SetAsync("ArtsLastViewedTimestamp", artsLastViewedTimestampString.ToString());

                            //Open Interstitial Ad
                            await Application.Current.MainPage.Navigation.PushModalAsync(new ImageAdModal("ArtsVideoAd"));
                        }

                        // As with Events, the click is logged only after any ad modal has been
                        // pushed.
                        SendAnalyticsOut("Arts & Crafts");
                        await Application.Current.MainPage.Navigation.PushAsync(new ArtsCraftsView());
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                });


        public Command HowItBeganClicked =>
            new Command(async () =>
            {
                try
                {
                    // The label is sent exactly as written, so analytics reports group under that
                    // exact string.
                    SendAnalyticsOut("How It All Begain");
                    await Application.Current.MainPage.Navigation.PushAsync(new HowItBeganView());
                }
                catch (Exception ex)
                {

                    Crashes.TrackError(ex);
                }
            });

        public Command BearsMapsClicked =>
              new Command(async () =>
              {
                  try
                  {
                      SendAnalyticsOut("Bears Maps");
                      await Application.Current.MainPage.Navigation.PushAsync(new BearsMapView());
                  }
                  catch (Exception ex)
                  {
                      Crashes.TrackError(ex);
                  }
              });

        /// <summary>
        /// Has no try block and does not await the push, unlike the async commands above.
        /// </summary>
        public Command FindAtmCmd =>
            new Command(() =>
            {
                SendAnalyticsOut("ATM Map");
                Application.Current.MainPage.Navigation.PushAsync(new AtmMapView());
            });

        public Command MessagesCmd =>
                      new Command(() =>
                      {
                          SendAnalyticsOut("Notifications Page Clicked");
                          Application.Current.MainPage.Navigation.PushAsync(new NotificationsListView());
                      });

        /// <summary>
        /// Every button on the page uses the single event name "HomePage Buttons"; the "Selected"
        /// property tells them apart.
        /// </summary>
        void SendAnalyticsOut(string buttonClicked)
        {
            var analyticsClicked = new Dictionary<string, string>
                {
                    { "Selected", buttonClicked },
                };
            Analytics.TrackEvent("HomePage Buttons", analyticsClicked);
        }
    }
}
