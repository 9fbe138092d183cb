/*
 * Tests the data models and lists against the service in several states: serving its content,
 * stopped, answering with an error status, answering with a body that is not a JSON array, and
 * serving edited content. Models are created and executed directly. Execute returns the fetched
 * list or null, Validate reports whether the last fetch succeeded, and GetResults gives status
 * details on failure. The food booth list is pushed straight onto the navigation stack to check
 * that it keeps its rows when a fetch fails.
 */
using System.Threading;
using FendeLor.Host;
using FendeLor.Models;
using FendeLor.Views;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FendeLor.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void FoodBoothListShowsTheServiceBooths()
        {
            var phone = Festival.Start();
            // Pushes the list view directly instead of going through the home button.
            Platform.Run(() => phone.Navigation.PushAsync(new FoodBoothsView()));

            var screen = phone.WaitFor("Big Creek BBQ");
            Assert.Contains("Holler Tacos", screen);
            Assert.Contains("Granny's Funnel Cakes", screen);
        }

        [Fact]
        public void FoodBoothListShowsTheCachedCopyWithTheServiceDown()
        {
            var phone = Festival.Start();
            Platform.Run(() => phone.Navigation.PushAsync(new FoodBoothsView()));
            Assert.Contains("Big Creek BBQ", phone.WaitFor("Big Creek BBQ"));

            Festival.Offline(() =>
            {
                // A second list opened with the service stopped fills from what the first list
                // stored.
                Platform.Run(() => phone.Navigation.PushAsync(new FoodBoothsView()));
                Assert.Contains("Big Creek BBQ", phone.WaitFor("Big Creek BBQ"));
            });
        }

        [Fact]
        public void ModelsFailOnA400ABodyThatIsNoArrayAndTheServiceDownWhileTheListStays()
        {
            var phone = Festival.Start();
            Platform.Run(() => phone.Navigation.PushAsync(new FoodBoothsView()));
            phone.WaitFor("Big Creek BBQ");

            Festival.Answer(400, "bad request", () =>
            {
                var booths = new GetFoodBoothsModel();
                booths.Execute().Wait();
                Assert.False(booths.Validate());
                // The status and reason come from the HTTP response line, not from the body, which
                // here is lowercase text.
                Assert.Equal(400, (int)booths.GetResults()["StatusCode"]);
                Assert.Equal("Bad Request", (string)booths.GetResults()["Reason"]);

                // A refresh that gets the 400 must leave the shown rows in place; half a second
                // gives it time to run.
                phone.Command("refresh");
                Thread.Sleep(500);
                Assert.Contains("Big Creek BBQ", phone.Show());
            });
            Festival.Answer(200, "<html>down for maintenance</html>", () =>
            {
                var events = new GetEventsModel();
                // A 200 answer whose body is HTML rather than a JSON array still makes Execute
                // return null.
                Assert.Null(events.Execute().Result);
                Assert.False(events.Validate());
            });
            Festival.Offline(() =>
            {
                var bears = new GetBearsModel();
                // With nothing listening on the port, Execute returns null instead of throwing.
                Assert.Null(bears.Execute().Result);
                Assert.False(bears.Validate());
            });
        }

        [Fact]
        public void ModelsFetchTheListAgainWhenExecutedASecondTime()
        {
            // Only the service is needed here; these models run without starting the app.
            Festival.Up();
            var booths = new GetOtherBoothsModel();
            var restRooms = new GetRestRoomsModel();
            var trolleys = new GetTrolleyPickupModel();
            booths.Execute().Wait();
            restRooms.Execute().Wait();
            trolleys.Execute().Wait();

            // The second Execute on each model must fetch again and see the renamed entries, not
            // return its first result.
            Festival.WithContent(content => content.Replace("Hollow Quilts", "Hollow Rugs").Replace("City Park Restrooms", "City Park Washrooms").Replace("Park and Ride Stop", "Park and Ride Corner"), () =>
            {
                Assert.Contains("Hollow Rugs", booths.Execute().Result.ToString());
                Assert.True(booths.Validate());
                Assert.Contains("City Park Washrooms", restRooms.Execute().Result.ToString());
                Assert.True(restRooms.Validate());
                Assert.Contains("Park and Ride Corner", trolleys.Execute().Result.ToString());
                Assert.True(trolleys.Validate());
            });
        }

        [Fact]
        public void NotificationsListTheServiceMessagesOrSayThereAreNone()
        {
            var phone = Festival.Start();
            phone.Tap("NotificationIcon");
            Assert.Contains("[analytics] HomePage Buttons {Selected=Notifications Page Clicked}", Festival.Said());

            var screen = phone.WaitFor("Parade route change");
            Assert.Contains("The parade turns onto Second Street this year.", screen);
            Assert.Contains("2027-04-17T09:00:00+00:00", screen);

            // Emptying the messages array through a JSON edit keeps the rest of the content valid.
            Festival.WithContent(content =>
            {
                var empty = JObject.Parse(content);
                empty["messages"] = new JArray();
                return empty.ToString();
            }, () =>
            {
                phone.Command("refresh");
                // With no messages, the page shows a fixed notice in place of the list.
                Assert.Contains("There are no messages at this time.", phone.WaitFor("There are no messages at this time."));
            });
        }
    }
}
