using FendeLor.Views;
using Xamarin.Forms;

namespace FendeLor
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Every view model pushes its pages onto Application.Current.MainPage.Navigation.
            MainPage = new NavigationPage(new TabbedNavigationPage());
        }
    }
}
