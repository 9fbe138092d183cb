/*
 * Xamarin.Forms page that loads its compiled XAML layout and binds it to a new InfoPageViewModel.
 */
using FendeLor.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : ContentPage
    {
        public InfoPage()
        {
            InitializeComponent();
            // Each page instance gets its own view model, which the bindings built by
            // InitializeComponent then use.
            this.BindingContext = new InfoPageViewModel();
        }
    }
}
