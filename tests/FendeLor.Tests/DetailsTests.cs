using FendeLor.Helpers;
using FendeLor.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FendeLor.Tests
{
    public class DetailsTests
    {
        [Fact]
        public void FoodBoothMenuSentenceListsItemsAndStaysBareWhenEmpty()
        {
            GlobalProperties.SelectedFoodBooth = new FoodBooth { Name = "Taco Hut", MenuItems = new JArray("Tacos", "Nachos") };
            Assert.Equal("We Serve Tacos, Nachos. ", new FoodBoothsDetailViewModel().MenuItemString);

            GlobalProperties.SelectedFoodBooth = new FoodBooth { Name = "Taco Hut", MenuItems = new JArray() };
            Assert.Equal("We Serve ", new FoodBoothsDetailViewModel().MenuItemString);
        }
    }
}
