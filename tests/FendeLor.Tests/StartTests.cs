/*
 * Checks how the app starts: the tabbed root page and its tab analytics, the ten-second timer on
 * the home carousels, the How It Began page, and the links and pages on the Info tab. Parallel
 * test runs are turned off for the whole assembly because every test class shares Festival's
 * single service process, its content file, the app's data folder and the captured console output.
 */
using System.Linq;
using System.Threading;
using FendeLor.Host;
using FendeLor.Views;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FendeLor.Tests
{
    public class StartTests
    {
        [Fact]
        public void AppStartsWithFourTabsInANavigationPage()
        {
            var phone = Festival.Start();

            // The root must be a tabbed navigation page holding four tabs in this order.
            var tabs = Assert.IsType<TabbedNavigationPage>(phone.Navigation.RootPage);
            Assert.Equal(new[] { "Home", "Maps", "Info", "Bears" }, tabs.Children.Select(p => p.Title));

            Festival.Said();
            // A null reply means the command was accepted.
            Assert.Null(phone.Command("tab Maps"));
            Assert.Contains("[analytics] HomePage Tabs {Selected=Maps}", Festival.Said());
            Assert.Contains("=== MapsPage ===", phone.Show());
        }

        /// <summary>The image each carousel on Home shows now, large then small.</summary>
        static string[] Slides(Phone phone)
        {
            // Each carousel item is drawn as a "> item" line with its image on the next line; the
            // first match is the large carousel and the second is the small one.
            var lines = phone.Show().Split('\n').Select(l => l.Trim()).ToList();
            return lines.Select((l, i) => l == "> item" ? lines[i + 1] : null).Where(l => l != null).ToArray();
        }

        [Fact]
        public void HomeCarouselsAdvanceEveryTenSecondsWhileHomeIsShown()
        {
            var phone = Festival.Start();
            Assert.Contains("sponsorlaw.png", Slides(phone)[0]);
            phone.Tap("sponsorlaw.png");
            Assert.Contains("[browser] https://www.sponsor-law.example/", Festival.Said());

            // Eleven seconds covers one ten-second tick, so the large carousel moves on by one
            // slide.
            Thread.Sleep(11000);
            Assert.Contains("mainsponsorstage.png", Slides(phone)[0]);
            Thread.Sleep(10000);
            // After a second tick, the small carousel shows its second placeholder.
            Assert.Contains("SmallCarouselPlaceholder2.png", Slides(phone)[1]);

            // Opening How It Began hides Home for the eleven seconds that follow, and what the app
            // prints in that time is checked below.
            phone.Tap("beganButton.png");
            Festival.Said();
            Thread.Sleep(11000);
            Assert.DoesNotContain("Talvorix Dranotra", Festival.Said());

            phone.Command("back");
            // Returning to Home starts the large carousel over at its first slide.
            Assert.Contains("sponsorlaw.png", Slides(phone)[0]);
            Thread.Sleep(11000);
            Assert.Contains("mainsponsorstage.png", Slides(phone)[0]);
        }

        [Fact]
        public void HowItBeganTellsTheStoryAndOpensItsSource()
        {
            var phone = Festival.Start();
            var screen = phone.Tap("beganButton.png");
            Assert.Contains("Hillbilly Days was first founded in 1977", screen);

            phone.Tap("Wikipedia source page");
            Assert.Contains("[browser] https://en.wikipedia.org/wiki/Hillbilly_Days", Festival.Said());

            phone.Command("back");
            phone.Command("tab Info");
            // The same story page also opens from the Info tab.
            Assert.Contains("Hillbilly Days was first founded in 1977", phone.Tap("howitallbegan.png"));
        }

        [Fact]
        public void InfoOpensTheStoreLinkContactLodgingAndShowsTheVersion()
        {
            var phone = Festival.Start();
            phone.Command("tab Info");
            // The version is shown as three dot-separated numbers.
            Assert.Matches(@"App Version \d+\.\d+\.\d+", phone.Show());

            phone.Tap("norsaliatourismmapbutton.png");
            Assert.Contains("[browser] https://play.google.com/store/apps/details?id=com.example.VisitTown", Festival.Said());

            Assert.Contains("=== Contact Us ===", phone.Tap("contactUsButtonImage.png"));
            phone.Command("back");
            Assert.Contains("=== LodgingView ===", phone.Tap("lodgingButtonImage.png"));
        }

        [Fact]
        public void ContactUsCallsAndOpensTheSites()
        {
            var phone = Festival.Start();
            phone.Command("tab Info");
            phone.Tap("contactUsButtonImage.png");

            phone.Tap("giveusacall.png");
            phone.Tap("checkoutourwebsite.png");
            phone.Tap("visitnorsaliawebsite.png");
            // One Said call collects the output of all three taps, and each tap prints its own
            // line.
            var said = Festival.Said();
            Assert.Contains("[open] tel:1(555)555-0100", said);
            Assert.Contains("[browser] https://www.festival-site.example/", said);
            Assert.Contains("[browser] https://www.visitor-guide.example/", said);
        }
    }
}
