/*
 * Compiled XAML page that builds its controls, then binds them to a new contact view model.
 */
using FendeLor.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContacUsView : ContentPage
    {
        public ContacUsView()
        {
            InitializeComponent();
            // Each page instance gets its own view model.
            BindingContext = new ContacUsViewModel();
        }
    }
}
