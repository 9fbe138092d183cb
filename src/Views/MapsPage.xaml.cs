/*
 * Loads the maps page layout from XAML, then binds it to a new view model each time it is built.
 */
using Xamarin.Forms;
using FendeLor.ViewModels;

namespace FendeLor.Views
{
    public partial class MapsPage : ContentPage
    {
        public MapsPage()
        {
            InitializeComponent();

            this.BindingContext = new MapsPageViewModel();
        }
    }
}
