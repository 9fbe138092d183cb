/*
 * Code-behind for the home page that rotates two ad carousels every ten seconds while the page is
 * visible and opens a sponsor site when an ad is tapped. The constructor binds both carousels to
 * shared collections in GlobalProperties. OnAppearing starts two async loops, and the shared
 * timerRunning flag keeps them going. OnDisappearing cancels their pending delays, and the
 * resulting exceptions end both loops. Ad impressions for carousel positions 1 and 2 are sent to
 * App Center Analytics.
 */
using FendeLor.Helpers;
using FendeLor.ViewModels;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FendeLor.Views
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Shared by both loops and OnAppearing: true while rotation runs, cleared when the page
        /// disappears or a loop's delay is cancelled.
        /// </summary>
        bool timerRunning;

        /// <summary>
        /// Replaced on every loop iteration, so Cancel in OnDisappearing always hits the delay
        /// currently being awaited.
        /// </summary>
        public CancellationTokenSource BannerCancellationToken;
        public CancellationTokenSource ADCancellationToken;
        public HomePage()
        {
            InitializeComponent();
            BindingContext = new HomePageViewModel();
            HomeBannerAdCarousel.ItemsSource = GlobalProperties.LargeCarousel;
            HomeAdCarousel.ItemsSource = GlobalProperties.SmallCarousel;
            timerRunning = false;
            BannerCancellationToken = new CancellationTokenSource();
            ADCancellationToken = new CancellationTokenSource();
        }
        protected override async void OnAppearing()
        {
            try 
            {
                // Prevents a second pair of loops from starting if the page reappears while the
                // first pair is still running.
                if (!timerRunning) 
                {
                    // Order matters: StartBannerTimer sets timerRunning to true before its first
                    // await, so the while loop in StartAdTimer sees true; reversed, the ad loop
                    // would exit at once.
                    StartBannerTimer();
                    StartAdTimer();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Cancelling makes the pending Task.Delay throw, and each timer's catch block then
                // ends its loop.
                BannerCancellationToken.Cancel();
                ADCancellationToken.Cancel();
                timerRunning = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public async void StartBannerTimer()
        {
            try
            {
                int CommonSize = 0, Size = 0;
                CommonSize = GlobalProperties.LargeCarousel.Count;
                HomeBannerAdCarousel.Position = 0;
                Size = HomeBannerAdCarousel.Position;
                timerRunning = true;
                while (timerRunning)
                {
                    BannerCancellationToken = new CancellationTokenSource();
                    await Task.Delay(TimeSpan.FromSeconds(10), BannerCancellationToken.Token);
                    // Reads the live position, so rotation continues from wherever the user swiped
                    // to.
                    Size = HomeBannerAdCarousel.Position;
                    timerRunning = true;
                    if (CommonSize > 0)
                    {
                        Size = Size + 1;
                        // Wraps to the first item; with 3 items, position 2 becomes 3, which
                        // equals the count, so it resets to 0.
                        if (Size == CommonSize)
                        {
                            Size = 0;
                            HomeBannerAdCarousel.Position = Size;
                        }
                        else
                        {
                            HomeBannerAdCarousel.Position = Size;
                        }
                        if (Size == 1)
                            Analytics.TrackEvent("Large Talvorix Dranotra Ad 1 Shown");
                        else if (Size == 2)
                            Analytics.TrackEvent("Large Talvorix Dranotra Ad 2 Shown");
                    }
                }
                timerRunning = false;
            }
            catch (Exception)
            {
                timerRunning = false;
            }
        }
        public async void StartAdTimer()
        {
            try
            {
                // AdSize is a private counter that starts at 1 and is not read from the carousel.
                // With 3 items the positions go 2, 0, 1, 2.
                int CommonSize = 0, AdSize = 1;
                CommonSize = GlobalProperties.SmallCarousel.Count;
                while (timerRunning)
                {
                    ADCancellationToken = new CancellationTokenSource();
                    await Task.Delay(TimeSpan.FromSeconds(10), ADCancellationToken.Token);
                    if (CommonSize > 0)
                    {
                        AdSize = AdSize + 1;
                        if (AdSize == CommonSize)
                        {
                            AdSize = 0;
                            HomeAdCarousel.Position = AdSize;
                        }
                        else
                        {
                            HomeAdCarousel.Position = AdSize;
                        }
                        if (AdSize == 1)
                            Analytics.TrackEvent("Small Talvorix Dranotra Ad 1 Shown");
                        else if (AdSize == 2)
                            Analytics.TrackEvent("Small Talvorix Dranotra Ad 2 Shown");
                    }
                }
            }
            catch (Exception)
            {
                // Reached when OnDisappearing cancels the delay, which stops rotation.
                timerRunning = false;
            }
        }

        /// <summary>
        /// Both tap handlers open the same site in the system browser and report any failure to
        /// Crashes instead of throwing.
        /// </summary>
        public async void TalvorixDranotraTapped(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync("https://www.sponsor-law.example/", BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        public async void BottomTalvorixDranotraTapped(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync("https://www.sponsor-law.example/", BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
