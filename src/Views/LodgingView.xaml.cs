/*
 * Compiled XAML page that builds its controls, then binds them to a LodgingViewModel.
 */
using FendeLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LodgingView : ContentPage
    {
        public LodgingView()
        {
            InitializeComponent();

            // Each page instance gets its own new view model.
            BindingContext = new LodgingViewModel();
        }
    }
}
