// Stand-in for the mobile ad SDK (namespace GoogleMobileAds.Api), a plain one: no ad service is
// reached. A load succeeds; a shown rewarded video reports rewarded, then closed; a shown
// interstitial reports closed; a shown ad is no longer loaded. Each show is printed.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd instance;
        private bool loaded;

        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// The video counts as loaded at once, without a network request; the real SDK loads
        /// asynchronously and reports the result later through its events.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (loaded)
            {
                // Reward and close fire straight away inside Show, whereas the real SDK raises
                // them only after the user watches and dismisses the video.
                loaded = false;
                Console.WriteLine("ad: rewarded video watched");
                OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                Console.WriteLine("ad: interstitial shown");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Destroy() => loaded = false;
    }

    public class BannerView
    {
        internal static HashSet<BannerView> showing = new HashSet<BannerView>();

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>Whether a banner is on screen now.</summary>
        public static bool AnyShowing => showing.Count > 0;

        public void LoadAd(AdRequest request) => showing.Add(this);

        public void Hide() => showing.Remove(this);

        public void Destroy() => showing.Remove(this);
    }
}
