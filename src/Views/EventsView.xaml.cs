/*
 * Xamarin.Forms page that loads its XAML layout, then binds it to a new EventsViewModel instance.
 */
namespace FendeLor.Views {
    using Xamarin.Forms;

    public partial class EventsView : global::Xamarin.Forms.ContentPage {

        public EventsView() {
            this.InitializeComponent();
            this.BindingContext = new FendeLor.ViewModels.EventsViewModel();
        }
    }
}
