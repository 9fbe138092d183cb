/*
 * Builds the page from its XAML and binds it to a new ArtsCraftsViewModel.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using FendeLor.Models;
using FendeLor.ViewModels;
using Xamarin.Forms.GoogleMaps;

namespace FendeLor.Views
{
    public partial class ArtsCraftsView : ContentPage
    {
        public ArtsCraftsView()
        {
            InitializeComponent();

            // Each page instance gets its own view model.
            BindingContext = new ArtsCraftsViewModel();
            
        }
    }
}
