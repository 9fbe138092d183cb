/*
 * Abstracts loading and showing an interstitial ad, each chosen by a string key.
 */
using FendeLor.Controls;

namespace FendeLor.Interfaces
{
    public interface IAdInterstitial
    {
        void ShowAd(string AdType);
        void LoadAd(string AdType);

    }
}
