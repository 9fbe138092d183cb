using FendeLor.Host;
using FendeLor.Views;
using Xunit;

namespace FendeLor.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void FoodBoothListShowsTheServiceBooths()
        {
            var phone = Festival.Start();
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

            Festival.Down();
            try
            {
                Platform.Run(() => phone.Navigation.PushAsync(new FoodBoothsView()));
                Assert.Contains("Big Creek BBQ", phone.WaitFor("Big Creek BBQ"));
            }
            finally
            {
                Festival.Up();
            }
        }
    }
}
