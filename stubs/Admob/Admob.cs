// Stand-in for the Unity Admob plug-in (not rebuilt): no ad is ever loaded, which each load or show reports to the game's handlers.
namespace admob
{
    public static class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded";
        public const string onAdFailedToLoad = "onAdFailedToLoad";
        public const string onAdOpened = "onAdOpened";
        public const string onAdClosed = "onAdClosed";
        public const string onRewardedVideoCompleted = "onRewardedVideoCompleted";
    }

    public class AdSize
    {
        public static readonly AdSize BANNER = new AdSize(320, 50);
        public static readonly AdSize SMART_BANNER = new AdSize(-1, -2);
        public readonly int Width, Height;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class Admob
    {
        public delegate void AdmobEventHandler(string eventName, string msg);

        const string NoAd = "no ad service";
        static readonly Admob instance = new Admob();

        public event AdmobEventHandler bannerEventHandler;
        public event AdmobEventHandler interstitialEventHandler;
        public event AdmobEventHandler rewardedVideoEventHandler;
        public event AdmobEventHandler nativeBannerEventHandler;

        public static Admob Instance()
        {
            return instance;
        }

        static void Fail(AdmobEventHandler handler)
        {
            // The failure reaches the handler inside the load or show call, before that call
            // returns, whereas the real plug-in reports a load result later, when the native ad
            // request answers.
            if (handler != null) handler(AdmobEvent.onAdFailedToLoad, NoAd);
        }

        // The properties are the game's admob.AdProperties; nothing here reads them.
        public void initSDK(string appId, object properties)
        {
        }

        public bool isInterstitialReady() { return false; }
        public void loadInterstitial(string unitId) { Fail(interstitialEventHandler); }
        public void showInterstitial() { }
        public bool isRewardedVideoReady() { return false; }
        public void loadRewardedVideo(string unitId) { Fail(rewardedVideoEventHandler); }
        public void showRewardedVideo() { }
        public void showBannerRelative(string unitId, AdSize size, int position, int marginY, string instanceName) { Fail(bannerEventHandler); }
        public void showBannerAbsolute(string unitId, AdSize size, int x, int y, string instanceName) { Fail(bannerEventHandler); }
        public void showNativeBannerRelative(string unitId, AdSize size, int position, int marginY, string instanceName) { Fail(nativeBannerEventHandler); }
        public void showNativeBannerAbsolute(string unitId, AdSize size, int x, int y, string instanceName) { Fail(nativeBannerEventHandler); }
        public void removeBanner(string instanceName) { }
        public void removeNativeBanner(string instanceName) { }
    }
}
