/*
 * Builds the page from its compiled XAML, then binds it to a view model.
 */
using FendeLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BearOFairPage : ContentPage
    {
        public BearOFairPage()
        {
            InitializeComponent();

            // Each page instance creates its own new view model.
            BindingContext = new BearOFairPageViewModel();
        }
    }
}
