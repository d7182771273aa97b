// Stand-in for Google Mobile Ads for Unity (GoogleMobileAds.Api), an ad service that is not rebuilt:
// a request fills unless the host switches fill off, and each ad shown or removed prints one line.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // Host switches: whether requests fill, and whether the player taps through a video.
        public static bool fill = true;
        public static bool tapThrough;
        public static List<string> shown = new List<string>();

        public static void Initialize(string appId)
        {
        }

        public static void Reset()
        {
            fill = true;
            tapThrough = false;
            shown.Clear();
            RewardBasedVideoAd.Instance = new RewardBasedVideoAd();
        }

        internal static void Say(string what, AdRequest request)
        {
            string line = "[ads] " + what + (request != null && request.nonPersonalised ? " (non-personalised)" : "");
            shown.Add(line);
            Console.WriteLine(line);
        }

        internal static AdFailedToLoadEventArgs NoFill()
        {
            return new AdFailedToLoadEventArgs { Message = "No fill" };
        }
    }

    public class AdRequest
    {
        internal bool nonPersonalised;

        public class Builder
        {
            AdRequest request = new AdRequest();

            public Builder AddExtra(string key, string value)
            {
                if (key == "npa")
                    request.nonPersonalised = value == "1";
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
    }

    public class BannerView
    {
        AdRequest showing;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            if (!MobileAds.fill)
            {
                OnAdFailedToLoad?.Invoke(this, MobileAds.NoFill());
                return;
            }
            showing = request;
            MobileAds.Say("banner shown", request);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            if (showing != null)
                MobileAds.Say("banner removed", null);
            showing = null;
        }
    }

    // What the interstitial and the rewarded video share: one request loads one showing.
    public class FullScreenAd
    {
        AdRequest loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            if (MobileAds.fill)
                loaded = request;
            else
                OnAdFailedToLoad?.Invoke(this, MobileAds.NoFill());
        }

        public bool IsLoaded()
        {
            return loaded != null;
        }

        public void Destroy()
        {
            loaded = null;
        }

        internal bool Play(string what)
        {
            if (loaded == null)
                return false;
            MobileAds.Say(what, loaded);
            loaded = null;
            return true;
        }

        internal void Close()
        {
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void Show()
        {
            if (Play("interstitial shown"))
                Close();
        }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public static RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            LoadAd(request);
        }

        // Plays to the end and rewards, unless the player taps through to the advertiser.
        public void Show()
        {
            if (!Play("rewarded video shown"))
                return;
            if (MobileAds.tapThrough)
                OnAdLeavingApplication?.Invoke(this, EventArgs.Empty);
            else
                OnAdRewarded?.Invoke(this, new Reward());
            Close();
        }
    }
}
