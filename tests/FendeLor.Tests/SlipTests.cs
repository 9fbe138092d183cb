using FendeLor.Host;
using FendeLor.Views;
using Xunit;

namespace FendeLor.Tests
{
    public class SlipTests
    {
        [Fact]
        public void ExpoStageFilterListsOnlyExpoEventsAndKeepsAnEmptyResult()
        {
            var phone = Festival.Start();
            Platform.Run(() => phone.Navigation.PushAsync(new EventsView()));
            phone.Tap("DayOneEvents");
            phone.WaitFor("Outhouse Race");

            var screen = phone.Tap("Expo Stage");
            Assert.Contains("Quilt Show", screen);
            Assert.DoesNotContain("Outhouse Race", screen);
            Assert.DoesNotContain("Opening Ceremony", screen);

            phone.Command("back");
            phone.Tap("DayTwoEvents");
            phone.WaitFor("Hillbilly Parade");
            screen = phone.Tap("Expo Stage");
            Assert.Contains("No results matched your filter.", screen);
            Assert.DoesNotContain("Hillbilly Parade", screen);
        }

        [Fact]
        public void LodgingSearchFindsAHotelByNameWithItsMapPosition()
        {
            var phone = Festival.Start();
            phone.Command("tab Info");
            phone.Tap("lodgingButtonImage.png");
            phone.WaitFor("Landmark Inn");

            var screen = phone.Tap("search:", "creek");
            Assert.Contains("Creekside Lodge", screen);
            Assert.DoesNotContain("Landmark Inn", screen);

            screen = phone.Tap("Creekside Lodge");
            Assert.Contains("map centre 37.4712,-82.5302", screen);
        }
    }
}
