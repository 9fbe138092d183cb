/*
 * Xamarin.Forms view that creates its own view model as binding context, then loads its compiled
 * XAML.
 */
using FendeLor.Helpers;
using FendeLor.ViewModels;
using Xamarin.Forms.Xaml;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsDayListView
    {
        public EventsDayListViewModel ViewModel => BindingContext as EventsDayListViewModel;

        public EventsDayListView()
        {
            // Set before InitializeComponent so XAML bindings resolve against this view model.
            BindingContext = new EventsDayListViewModel();

            InitializeComponent();
        }
    }
}
