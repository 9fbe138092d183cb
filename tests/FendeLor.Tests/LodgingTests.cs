/*
 * Checks the lodging list reached from the Info tab. Refresh must fetch edited content, and a
 * hotel's details must show its picture, description and map and let the user call its number.
 * Search must work by name both online and with the service stopped, using the stored list.
 */
using Xunit;

namespace FendeLor.Tests
{
    public class LodgingTests
    {
        [Fact]
        public void LodgingListRefreshesAndOpensAHotelThatCanBeCalled()
        {
            var phone = Festival.Start();
            phone.Command("tab Info");
            phone.Tap("lodgingButtonImage.png");
            phone.WaitFor("Creekside Lodge");

            // Matching the quoted JSON field and value renames only the hotel name field and
            // leaves any other occurrence of the name alone.
            Festival.WithContent(content => content.Replace("\"field_hotel_name\": \"Landmark Inn\"", "\"field_hotel_name\": \"Landmark Hotel\""), () =>
            {
                phone.Command("refresh");
                Assert.Contains("Landmark Hotel", phone.WaitFor("Landmark Hotel"));
            });

            var screen = phone.Tap("Landmark Hotel");
            Assert.Contains("image https://festival-backend.example/files/landmark.jpg", screen);
            Assert.Contains("Downtown hotel a short walk from the stages.", screen);
            Assert.Contains("map centre 37.4801,-82.5183", screen);
            // Tapping the phone number prints an [open] line with a tel link.
            phone.Tap("606-555-0141");
            Assert.Contains("[open] tel:606-555-0141", Festival.Said());
            Festival.InCulture("de-DE", () =>
            {
                // Under a German culture, the geo link must still write the coordinates with a
                // decimal point.
                phone.Tap("pin Landmark Hotel");
                Assert.Contains("[open] geo:0,0?q=37.4801,-82.5183", Festival.Said());
            });
        }

        [Fact]
        public void LodgingSearchFindsAHotelByNameWithItsMapPosition()
        {
            var phone = Festival.Start();
            phone.Command("tab Info");
            phone.Tap("lodgingButtonImage.png");
            phone.WaitFor("Landmark Inn");
            // Lets the refresh after the cached list finish before searching.
            Festival.Settle();

            var screen = phone.Tap("search:", "creek");
            Assert.Contains("Creekside Lodge", screen);
            Assert.DoesNotContain("Landmark Inn", screen);

            screen = phone.Tap("Creekside Lodge");
            Assert.Contains("map centre 37.4712,-82.5302", screen);

            phone.Command("back");
            phone.Command("back");
            // With the service stopped, the list and the search come from the stored copy.
            Festival.Offline(() =>
            {
                phone.Tap("lodgingButtonImage.png");
                phone.WaitFor("Landmark Inn");
                screen = phone.Tap("search:", "landmark");
                Assert.Contains("Landmark Inn", screen);
                Assert.DoesNotContain("Creekside Lodge", screen);
            });
        }
    }
}
