/*
 * Code-behind for a compiled XAML page that gives each instance its own FoodBoothsViewModel.
 */
using FendeLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoodBoothsView : ContentPage
    {
        public FoodBoothsView()
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this view model.
            BindingContext = new FoodBoothsViewModel();
        }
    }
}
