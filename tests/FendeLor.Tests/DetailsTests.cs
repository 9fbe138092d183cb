/*
 * Checks how the food and arts detail view models turn the selected booth's JSON array into a
 * sentence: a fixed opening, the items joined by a comma and a space, then a period and a space.
 * When the array is empty, only the opening is left. Each case sets the selection in
 * GlobalProperties and then builds a new view model to read it.
 */
using FendeLor.Helpers;
using FendeLor.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FendeLor.Tests
{
    public class DetailsTests
    {
        [Fact]
        public void FoodBoothMenuSentenceListsOneOrSeveralItemsAndStaysBareWhenEmpty()
        {
            GlobalProperties.SelectedFoodBooth = new FoodBooth { Name = "Taco Hut", MenuItems = new JArray("Tacos", "Nachos") };
            Assert.Equal("We Serve Tacos, Nachos. ", new FoodBoothsDetailViewModel().MenuItemString);

            GlobalProperties.SelectedFoodBooth = new FoodBooth { Name = "Taco Hut", MenuItems = new JArray("Tacos") };
            Assert.Equal("We Serve Tacos. ", new FoodBoothsDetailViewModel().MenuItemString);

            // An empty array leaves just the opening, with no period after it.
            GlobalProperties.SelectedFoodBooth = new FoodBooth { Name = "Taco Hut", MenuItems = new JArray() };
            Assert.Equal("We Serve ", new FoodBoothsDetailViewModel().MenuItemString);
        }

        [Fact]
        public void ArtsBoothGoodsSentenceListsOneOrSeveralItemsAndStaysBareWhenEmpty()
        {
            GlobalProperties.SelectedArtsBooth = new ArtsBooth { Name = "Ridge Line Pottery", Merchandise = new JArray("Mugs", "Bowls") };
            Assert.Equal("We Have Mugs, Bowls. ", new ArtsCraftsDetailsViewModel().ItemString);

            GlobalProperties.SelectedArtsBooth = new ArtsBooth { Name = "Ridge Line Pottery", Merchandise = new JArray("Mugs") };
            Assert.Equal("We Have Mugs. ", new ArtsCraftsDetailsViewModel().ItemString);

            // The arts model follows the same rule with its own opening.
            GlobalProperties.SelectedArtsBooth = new ArtsBooth { Name = "Ridge Line Pottery", Merchandise = new JArray() };
            Assert.Equal("We Have ", new ArtsCraftsDetailsViewModel().ItemString);
        }
    }
}
