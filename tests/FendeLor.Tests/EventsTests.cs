/*
 * Exercises the events section: when the image ad is due, how one day's events are filtered by the
 * stage checkboxes, the details of one event, and a stage that has no events. Tests set the ad
 * timestamp with AdShown before tapping the events button, because that value decides whether the
 * ad or the events page comes up. One test swaps the service for a slow fixed answer to check that
 * a stage filter survives a list that arrives late.
 */
using System.IO;
using System.Threading;
using FendeLor.Host;
using FendeLor.Views;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FendeLor.Tests
{
    public class EventsTests
    {
        [Fact]
        public void EventsShowTheImageAdAtMostEveryThreeHoursThenTheDays()
        {
            var phone = Festival.Start();
            // Four hours is past the three-hour interval, so the ad is due.
            Festival.AdShown("EventsLastViewedTimestamp", 4);

            Festival.InCulture("de-DE", () =>
            {
                Assert.Contains("image AppWirelessImage.png", phone.Tap("eventsButtonImage.png"));
                // Closing the ad leaves the events page with its three day buttons.
                phone.Command("back");
                var screen = phone.Show();
                Assert.Contains("button DayOneEvents", screen);
                Assert.Contains("button DayTwoEvents", screen);
                Assert.Contains("button DayThreeEvents", screen);
                phone.Command("back");
            });

            // Showing the ad reset its time, so a second tap straight away skips the ad.
            Assert.Contains("=== Events ===", phone.Tap("eventsButtonImage.png"));
        }

        [Fact]
        public void EventsOfADayAreFilteredByTheTickedStages()
        {
            var phone = Festival.Start();
            // Zero hours ago means the ad is not due, and the tap opens the events page.
            Festival.AdShown("EventsLastViewedTimestamp", 0);
            phone.Tap("eventsButtonImage.png");
            phone.Tap("DayOneEvents");

            var screen = phone.WaitFor("Quilt Show");
            Festival.Settle();
            Assert.Contains("Events Day 4/18", screen);
            Assert.Contains("Opening Ceremony", screen);
            Assert.Contains("Outhouse Race", screen);
            // That event belongs to day two, so day one must leave it out.
            Assert.DoesNotContain("Hillbilly Parade", screen);

            screen = phone.Tap("Courthouse Stage");
            Assert.Contains("Opening Ceremony", screen);
            Assert.DoesNotContain("Bluegrass Jam", screen);
            // Ticked stages add up: the events of both stages show, while events of any other
            // stage stay hidden.
            screen = phone.Tap("City Park Stage");
            Assert.Contains("Opening Ceremony", screen);
            Assert.Contains("Bluegrass Jam", screen);
            Assert.DoesNotContain("Outhouse Race", screen);

            phone.Tap("Courthouse Stage");
            phone.Tap("City Park Stage");
            // With both stages unticked again, ticking Other on its own shows Outhouse Race but
            // hides Quilt Show, the Expo Stage event.
            screen = phone.Tap("[ ] Other");
            Assert.Contains("Outhouse Race", screen);
            Assert.DoesNotContain("Quilt Show", screen);

            // Unticking every stage brings back the whole day's list.
            screen = phone.Tap("[x] Other");
            Assert.Contains("Quilt Show", screen);
            Assert.Contains("Bluegrass Jam", screen);

            phone.Command("back");
            var events = JObject.Parse(File.ReadAllText(Festival.ContentFile))["eventsAll"].ToString();
            // Every request now gets the day list from the content file after two seconds, so the
            // filter is set before the fetch answers. The three-second wait lets the answer
            // arrive, and the check shows the filter still applies to the new list.
            Festival.Answer(200, events, () =>
            {
                phone.Tap("DayOneEvents");
                phone.WaitFor("Quilt Show");
                phone.Tap("Courthouse Stage");
                Thread.Sleep(3000);
                screen = phone.Show();
                Assert.Contains("Opening Ceremony", screen);
                Assert.DoesNotContain("Quilt Show", screen);
            }, 2000);
        }

        [Fact]
        public void EventDetailsShowVenueDateTimeAndAMapPin()
        {
            var phone = Festival.Start();
            Festival.AdShown("EventsLastViewedTimestamp", 0);
            // Under a German culture, the coordinates in the map centre and in the geo link must
            // still use a decimal point.
            Festival.InCulture("de-DE", () =>
            {
                phone.Tap("eventsButtonImage.png");
                phone.Tap("DayOneEvents");

                var screen = phone.Tap("Bluegrass Jam");
                Assert.Contains("image https://festival-backend.example/files/jam.jpg", screen);
                Assert.Contains("Venue: City Park Stage", screen);
                Assert.Contains("Date: 4/18", screen);
                Assert.Contains("Time: 7:30 PM - 9:30 PM", screen);
                Assert.Contains("Bring an instrument and join in.", screen);
                Assert.Contains("map centre 37.4779,-82.5208", screen);

                phone.Tap("pin Bluegrass Jam");
                Assert.Contains("[open] geo:0,0?q=37.4779,-82.5208", Festival.Said());
            });
        }

        [Fact]
        public void ExpoStageFilterListsOnlyExpoEventsAndKeepsAnEmptyResult()
        {
            var phone = Festival.Start();
            // Pushing EventsView directly skips the home button and its ad check.
            Platform.Run(() => phone.Navigation.PushAsync(new EventsView()));
            phone.Tap("DayOneEvents");
            phone.WaitFor("Outhouse Race");
            Festival.Settle();

            var screen = phone.Tap("Expo Stage");
            Assert.Contains("Quilt Show", screen);
            Assert.DoesNotContain("Outhouse Race", screen);
            Assert.DoesNotContain("Opening Ceremony", screen);

            phone.Command("back");
            phone.Tap("DayTwoEvents");
            phone.WaitFor("Hillbilly Parade");
            Festival.Settle();
            screen = phone.Tap("Expo Stage");
            // An empty filter result shows a message instead of falling back to the full day.
            Assert.Contains("No results matched your filter.", screen);
            Assert.DoesNotContain("Hillbilly Parade", screen);
        }
    }
}
