/*
 * Loads notifications from GetNotificationsModel and exposes them as a bindable collection. The
 * constructor starts the load without awaiting it, and RefreshList runs it again while IsBusy is
 * set.
 */
using FendeLor.Helpers;
using FendeLor.Models;
using MvvmHelpers;
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace FendeLor.ViewModels
{
    public class NotificationsListViewModel : BaseViewModel
    {
        ObservableCollection<Notification> _Items;

        public NotificationsListViewModel()
        {
            // Not awaited, so Items is assigned below before the load has finished; a load that
            // completes afterwards replaces that empty collection.
            GetMessagesFromServer();
            Items = new ObservableCollection<Notification>();
        }

        public ObservableCollection<Notification> Items
        {
            get { return _Items; }
            set { SetProperty(ref _Items, value); }
        }

        public Command RefreshList
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    // GetMessagesFromServer catches its own exceptions, so IsBusy is reset even on
                    // failure.
                    await GetMessagesFromServer();
                    IsBusy = false;
                });
            }
        }

        async Task GetMessagesFromServer()
        {
            // Items are gathered into a separate collection and swapped in whole, so the view
            // never shows a half-filled list.
            ObservableCollection<Notification> tempItems = new ObservableCollection<Notification>();
            try
            {
                var getMessagesFromServer = new GetNotificationsModel();
                string jsonResult = await getMessagesFromServer.Execute();
                var tem = Notification.FromJson(jsonResult);
                tem.ForEach(x =>
                {
                    tempItems.Add(x);
                });
                Items = tempItems;
            }
            catch (Exception ex)
            {
                // Failures are only written to the console; Items keeps its previous contents.
                Console.WriteLine("                NotificationsListViewModel:GetMessagesFromServer " + ex.Message);
            }
        }
    }
}
