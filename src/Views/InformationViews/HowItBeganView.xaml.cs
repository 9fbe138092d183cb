/*
 * Loads the page's XAML layout, then binds it to a freshly created HowItBeganViewModel.
 */
using Xamarin.Forms;

namespace FendeLor.Views.InformationViews
{
    public partial class HowItBeganView : ContentPage
    {
        public HowItBeganView()
        {
            InitializeComponent();

            BindingContext = new HowItBeganViewModel();
        }
    }
}
