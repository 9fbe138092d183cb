/*
 * Covers the food section: the rotation between an image ad and a video ad when the food ad is
 * due, the booth list with search, refresh and an offline copy, and a booth's details with its map
 * link. The ad timestamp set through AdShown decides whether tapping the food button shows an ad.
 * Showing an ad resets that timestamp, so the tests set it again before each tap that should show
 * one.
 */
using Xamarin.Essentials;
using Xunit;

namespace FendeLor.Tests
{
    public class FoodTests
    {
        [Fact]
        public void FoodAdsTakeTurnsAfterAnHourThenTheBoothListShows()
        {
            var phone = Festival.Start();
            // Two hours is past the one-hour interval, so an ad is due.
            Festival.AdShown("FoodLastViewedTimestamp", 2);
            // Seeds the value the rotation reads, so the first ad is the image and the next one is
            // the video.
            SecureStorage.SetAsync("lastVideoViewed", "Vid1").Wait();

            Festival.InCulture("de-DE", () =>
            {
                Assert.Contains("=== ImageAdModal ===", phone.Tap("foodButtonImage.png"));
                Assert.Contains("image hbad.png", phone.Show());
                phone.Command("back");
                Assert.Contains("Big Creek BBQ", phone.WaitFor("Big Creek BBQ"));
                phone.Command("back");
            });

            // The ad just shown moved the timestamp to now, so it is pushed back again to make the
            // next ad due.
            Festival.AdShown("FoodLastViewedTimestamp", 2);
            Assert.Contains("video TestVideoONe.mp4", phone.Tap("foodButtonImage.png"));
            // The first back closes the video and lands on the booth list; the second returns to
            // Home.
            phone.Command("back");
            phone.Command("back");

            // Without a reset this time, the third tap goes straight to the list.
            Assert.Contains("=== Food & Drink ===", phone.Tap("foodButtonImage.png"));
        }

        [Fact]
        public void FoodBoothListSearchesRefreshesAndOpensABooth()
        {
            var phone = Festival.Start();
            Festival.AdShown("FoodLastViewedTimestamp", 0);
            phone.Tap("foodButtonImage.png");
            phone.WaitFor("Big Creek BBQ");
            Festival.Settle();

            // Tapping the search field without typing anything keeps every booth.
            var screen = phone.Tap("search:");
            Assert.Contains("Big Creek BBQ", screen);
            Assert.Contains("Holler Tacos", screen);
            // Nachos appears on the Holler Tacos menu but not in its name, so search also looks at
            // menu items.
            screen = phone.Tap("search:", "nachos");
            Assert.Contains("Holler Tacos", screen);
            Assert.DoesNotContain("Big Creek BBQ", screen);
            screen = phone.Tap("search:", "kettle");
            Assert.Contains("Mountain Kettle Corn", screen);
            Assert.DoesNotContain("Holler Tacos", screen);

            // Refresh has to fetch again to pick up the renamed booth; the original content is
            // restored afterwards.
            Festival.WithContent(content => content.Replace("Big Creek BBQ", "Big Creek Smokehouse"), () =>
            {
                phone.Command("refresh");
                Assert.Contains("Big Creek Smokehouse", phone.WaitFor("Big Creek Smokehouse"));
            });

            Assert.Contains("We Serve Tacos, Nachos, Sweet Tea. ", phone.Tap("Holler Tacos"));

            phone.Command("back");
            phone.Command("back");
            // With the service stopped, the list and its search come from the stored copy.
            Festival.Offline(() =>
            {
                phone.Tap("foodButtonImage.png");
                phone.WaitFor("Holler Tacos");
                screen = phone.Tap("search:", "kettle");
                Assert.Contains("Mountain Kettle Corn", screen);
                Assert.DoesNotContain("Holler Tacos", screen);
            });
        }

        [Fact]
        public void FoodBoothDetailsShowTheBoothOnAMapThatOpensTheMapsApp()
        {
            var phone = Festival.Start();
            Festival.AdShown("FoodLastViewedTimestamp", 0);
            phone.Tap("foodButtonImage.png");

            var screen = phone.Tap("Granny's Funnel Cakes");
            Assert.Contains("image https://festival-backend.example/files/funnel-cakes.jpg", screen);
            Assert.Contains("We Serve Funnel Cakes, Fried Oreos. ", screen);
            Assert.Contains("map centre 37.478,-82.5198", screen);

            phone.Tap("pin Granny's Funnel Cakes");
            Assert.Contains("[open] geo:0,0?q=37.478,-82.5198", Festival.Said());
            // The same geo link under a German culture shows that the coordinates are not written
            // with a decimal comma.
            Festival.InCulture("de-DE", () =>
            {
                phone.Tap("pin Granny's Funnel Cakes");
                Assert.Contains("[open] geo:0,0?q=37.478,-82.5198", Festival.Said());
            });
        }
    }
}
