/*
 * Code-behind for a page that creates its own view model as its binding context before loading its
 * XAML.
 */
using FendeLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsListView : ContentPage
    {
        /// <summary>
        /// Returns null if the binding context is later replaced with an object of another type.
        /// </summary>
        public NotificationsListViewModel ViewModel => BindingContext as NotificationsListViewModel;

        public NotificationsListView()
        {
            BindingContext = new NotificationsListViewModel();

            InitializeComponent();
        }
    }
}
