/*
 * Drives the app through the arts and crafts booth list, the bears list and the maps tab, checking
 * what each screen draws and what the app prints when it hands off to the maps app. Each test
 * starts the service with Festival.Start, moves around by tapping numbered screen lines or sending
 * commands, and reads the redrawn screen text that Tap and WaitFor return. Offline blocks stop the
 * service to check that lists and searches still work from data the app stored on an earlier
 * fetch.
 */
using FendeLor.Host;
using Xunit;

namespace FendeLor.Tests
{
    public class BoothsAndBearsTests
    {
        [Fact]
        public void ArtsAndCraftsShowsItsAdThenBoothsFoundByTitleOrMerchandise()
        {
            var phone = Festival.Start();
            // Four hours ago is long enough for the arts ad to be due, so the first tap below
            // lands on the ad instead of the list.
            Festival.AdShown("ArtsLastViewedTimestamp", 4);
            // AdShown stores the time as invariant-culture text, so tapping under a German culture
            // checks that the ad still shows when the phone formats dates differently.
            Festival.InCulture("de-DE", () => Assert.Contains("image UpsAdImage.png", phone.Tap("artsButtonImage.png")));
            phone.Command("back");
            phone.WaitFor("Hollow Quilts");
            // Lets the refresh that follows the cached list finish, so the searches below filter
            // the final list instead of one that is replaced partway through.
            Festival.Settle();

            // Typing "bowls" finds Ridge Line Pottery through its merchandise, since the booth's
            // title does not contain the word.
            var screen = phone.Tap("search:", "bowls");
            Assert.Contains("Ridge Line Pottery", screen);
            Assert.DoesNotContain("Hollow Quilts", screen);
            // Here the match comes from the title alone.
            screen = phone.Tap("search:", "quilts");
            Assert.Contains("Hollow Quilts", screen);
            Assert.DoesNotContain("Ridge Line Pottery", screen);

            // Narrowing the list to pottery puts that booth's row on screen for the next tap.
            phone.Tap("search:", "pottery");
            screen = phone.Tap("Ridge Line Pottery");
            // The sentence keeps the trailing space that the details view model adds after the
            // period.
            Assert.Contains("We Have Mugs, Bowls. ", screen);
            Assert.Contains("pin Ridge Line Pottery (37.4789,-82.5205)", screen);

            phone.Command("back");
            phone.Command("back");
            Festival.Offline(() =>
            {
                // The ad was just shown, so this tap is expected to open the list directly;
                // otherwise WaitFor would time out without the booth.
                phone.Tap("artsButtonImage.png");
                phone.WaitFor("Hollow Quilts");
                screen = phone.Tap("search:", "quilts");
                Assert.Contains("Hollow Quilts", screen);
                Assert.DoesNotContain("Ridge Line Pottery", screen);
            });
        }

        [Fact]
        public void BearsListRefreshesSearchesAndOpensABear()
        {
            var phone = Festival.Start();
            phone.Command("tab Bears");
            phone.WaitFor("Banjo Bear");

            // Renaming a bear in the served content and then refreshing proves that refresh
            // fetches again instead of reusing the first list; the content file is restored when
            // the block ends.
            Festival.WithContent(content => content.Replace("Astro Bear", "Rocket Bear"), () =>
            {
                phone.Command("refresh");
                Assert.Contains("Rocket Bear", phone.WaitFor("Rocket Bear"));
            });

            var screen = phone.Tap("search:", "banjo");
            Assert.Contains("Banjo Bear", screen);
            Assert.DoesNotContain("Coal Miner Bear", screen);

            screen = phone.Tap("Banjo Bear");
            Assert.Contains("image https://festival-backend.example/files/banjo-bear.jpg", screen);
            Assert.Contains("Plays a five-string banjo outside the library.", screen);
            // The map centre and the pin share the bear's coordinates.
            Assert.Contains("map centre 37.4796,-82.519", screen);
            Assert.Contains("pin Banjo Bear (37.4796,-82.519)", screen);

            Festival.Offline(() =>
            {
                // Phone.Start, unlike Festival.Start, does not bring the service back up, so this
                // fresh app start must fill the bears list from its stored copy.
                phone = Phone.Start();
                phone.Command("tab Bears");
                phone.WaitFor("Coal Miner Bear");
                screen = phone.Tap("search:", "miner");
                Assert.Contains("Coal Miner Bear", screen);
                Assert.DoesNotContain("Banjo Bear", screen);
            });
        }

        [Fact]
        public void MapsShowAPinPerPlaceThatOpensWalkingDirections()
        {
            var phone = Festival.Start();
            phone.Command("tab Maps");

            phone.Tap("restroomsButton.png");
            Assert.Contains("pin City Park Restrooms (37.4778,-82.521)", phone.WaitFor("pin City Park Restrooms (37.4778,-82.521)"));
            // Tapping a pin asks the maps app for walking directions, which the app prints as a
            // [maps] line that Said collects.
            phone.Tap("pin City Hall Restrooms");
            Assert.Contains("[maps] 37.4787,-82.5199 City Hall Restrooms Walking", Festival.Said());
            phone.Command("back");

            phone.Tap("bearOfairButton.png");
            Assert.Contains("pin Coal Miner Bear (37.4784,-82.5203)", phone.WaitFor("pin Coal Miner Bear (37.4784,-82.5203)"));
            phone.Command("back");
            phone.Tap("trollyStopsButton.png");
            Assert.Contains("pin Park and Ride Stop (37.4765,-82.5221)", phone.WaitFor("pin Park and Ride Stop (37.4765,-82.5221)"));
            phone.Command("back");

            // The bank map gives each pin its own icon image, so the branch and the drive-up ATM
            // use different ones.
            phone.Tap("commtest.png");
            var screen = phone.WaitFor("Main Street Drive-Up");
            Assert.Contains("pin Community Trust Bank (37.4794,-82.5186) LORRIRIABranch.png", screen);
            Assert.Contains("pin Main Street Drive-Up (37.4782,-82.5197) ATM.png", screen);
            phone.Command("back");

            phone.Command("tab Home");
            phone.Tap("bearsButton.png");
            Assert.Contains("pin Astro Bear (37.479,-82.5192)", phone.WaitFor("pin Astro Bear (37.479,-82.5192)"));
            phone.Command("back");
            // Discards what was printed so far, so the next Said holds only the analytics event
            // from FindAtm.
            Festival.Said();
            Assert.Contains("=== Sample Bank Locations ===", phone.Tap("FindAtm"));
            Assert.Contains("[analytics] HomePage Buttons {Selected=ATM Map}", Festival.Said());
        }
    }
}
