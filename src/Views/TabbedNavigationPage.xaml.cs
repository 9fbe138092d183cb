/*
 * Tab host that reports tab switches to App Center Analytics. Each change of current page runs the
 * handler, which reads the new tab's title and sends it as the Selected value of a HomePage Tabs
 * event.
 */
using FendeLor.Models;
using FendeLor.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendeLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedNavigationPage : TabbedPage
    {
        public TabbedNavigationPage()
        {
            InitializeComponent();

            CurrentPageChanged += CurrentPageHasChanged;
        }

        private async void CurrentPageHasChanged(object sender, EventArgs e)
        {
            var tabPage = (TabbedPage)sender;

            // The title, not the page type, is what gets recorded, so renaming a tab changes the
            // reported value.
            var pageName = tabPage.CurrentPage.Title;

            SendAnalyticsBack(pageName);
        }
        
        void SendAnalyticsBack(string tabClicked)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("HomePage Tabs",
                new Dictionary<string, string>
                {
                    {"Selected", tabClicked }
                });
        }
    }
}
