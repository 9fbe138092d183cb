/*
 * Checks the app's two kinds of interstitial ad on the text phone. The image ad before Events
 * starts with a disabled X, and tapping its image opens a link. The video ad before Food & Drink
 * gives way to that page once the video ends.
 */
using Xamarin.Essentials;
using Xunit;

namespace FendeLor.Tests
{
    public class AdsTests
    {
        [Fact]
        public void ImageAdClosesAfterThreeSecondsAndVideoAdWhenItEnds()
        {
            var phone = Festival.Start();
            Festival.AdShown("EventsLastViewedTimestamp", 4);
            Assert.Contains("button X (disabled)", phone.Tap("eventsButtonImage.png"));
            phone.Tap("AppWirelessImage.png");
            Assert.Contains("[open] http://ridgemobile.example/", Festival.Said());
            Assert.Contains("=== ImageAdModal ===", phone.Tap("button X"));

            // The pattern ends in a newline, so it matches only an enabled X; a disabled one is
            // drawn with (disabled) after its text.
            Assert.Contains("] button X\n", phone.WaitFor("] button X\n", 5));
            phone.Tap("button X");
            Assert.Contains("=== Events ===", phone.WaitFor("=== Events ==="));
            phone.Command("back");

            Festival.AdShown("FoodLastViewedTimestamp", 2);
            SecureStorage.SetAsync("lastVideoViewed", "Vid2").Wait();
            Assert.Contains("button X (disabled)", phone.Tap("foodButtonImage.png"));
            Assert.Contains("] button X\n", phone.WaitFor("] button X\n", 7));
            phone.Tap("video TestVideoONe.mp4");
            Assert.Contains("=== Food & Drink ===", phone.WaitFor("=== Food & Drink ==="));
        }
    }
}
