/*
 * Shows the hotel held in GlobalProperties.HotelSelected. Its fields are copied into bindable
 * properties once, at construction, so the selection must be set before this view model is
 * created. The one command opens a URI that is passed in as the command parameter.
 */
using System;
using MvvmHelpers;
using Xamarin.Essentials;
using System.Windows.Input;
using Xamarin.Forms;
using FendeLor.Helpers;

namespace FendeLor.ViewModels
{
    public class HotelDetailsViewModel : BaseViewModel
    {

        ImageSource _imageUrl;
        public ImageSource ImageUrl
        {
            get => _imageUrl;
            set => SetProperty(ref _imageUrl, value);
        }

        string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        string _description;
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        string _phoneNumer;
        public string PhoneNumber
        {
            get => _phoneNumer;
            set => SetProperty(ref _phoneNumer, value);
        }

        string _phoneNumberUri;
        public string PhoneNumberUri
        {
            get => _phoneNumberUri;
            set => SetProperty(ref _phoneNumberUri, value);
        }

        string _webSite;
        public string WebSite
        {
            get => _webSite;
            set => SetProperty(ref _webSite, value);
        }

        public HotelDetailsViewModel()
        {
            ImageUrl = GlobalProperties.HotelSelected.ImageUrl;
            Name = GlobalProperties.HotelSelected.HotelName;
            Description = GlobalProperties.HotelSelected.HotelDesc;
            PhoneNumber = GlobalProperties.HotelSelected.HotelPhoneNumber;
            // The "tel:" prefix makes a URI that the platform hands to the phone dialer. The
            // stored number is used as it is, with no characters removed.
            PhoneNumberUri = $"tel:{GlobalProperties.HotelSelected.HotelPhoneNumber}";
        }

        /// <summary>
        /// The URI comes from the command parameter, not from PhoneNumberUri. A null or badly
        /// formed string makes new Uri throw, and nothing here catches it.
        /// </summary>
        public ICommand PhoneNumberClicked =>
            new Command<string>((url) =>
            {
                Device.OpenUri(new Uri(url));
            });
    }
}
