using System.Linq;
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
            var phone = Phone.Start();

            var tabs = Assert.IsType<TabbedNavigationPage>(phone.Navigation.RootPage);
            Assert.Equal(new[] { "Home", "Maps", "Info", "Bears" }, tabs.Children.Select(p => p.Title));
        }
    }
}
