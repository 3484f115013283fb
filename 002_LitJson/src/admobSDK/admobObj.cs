/*
 * Wraps the Admob plugin singleton to show banner, native banner, interstitial and rewarded video
 * ads, and re-raises SDK callbacks through its own events. initAdmob must run first, because the
 * interstitial and rewarded methods call the stored ad instance. Interstitial and rewarded
 * callbacks pass through private handlers that show an ad as soon as it loads; for rewarded video,
 * these handlers also retry failed loads. Banner callbacks go straight to the SDK. The onLoading
 * flag marks a rewarded show that was requested before the video was ready.
 */
using UnityEngine;
using admob;

namespace admobSDK
{
    public class admobObj
    {
        public event Admob.AdmobEventHandler onBannerEvent;

        public event Admob.AdmobEventHandler onInterstitialEvent;
    
        public event Admob.AdmobEventHandler onRewardedVideoEvent;

        public event Admob.AdmobEventHandler onNativeBannerEvent;
		
		/// <summary>
		/// Set by initAdmob and null before it, so the interstitial and rewarded calls need
		/// initialization first.
		/// </summary>
		Admob ad;
        /// <summary>
        /// True from a showRewardedVideo call until a rewarded load shows the video or a close
        /// event arrives; the interstitial handler also clears it.
        /// </summary>
        bool onLoading;

        private bool autoReLoadVideo = false;
        /// <summary>
        /// Upper bound on attempts counted by loadCount; with the default 0 no retry happens.
        /// </summary>
        private int retryTimes = 0;
        /// <summary>
        /// Failed rewarded loads since the last load or show request; both of those calls reset it.
        /// </summary>
        private int loadCount = 0;
        /// <summary>
        /// ID used for retries; only loadRewardedVideo sets it, so a showRewardedVideo with a new
        /// ID still retries the previous one.
        /// </summary>
        private string lastVideoID = string.Empty;
		
		//勿删 
		public admobObj()
		{
			
		}
		
		public void initAdmob(string appID)
		{
 	     	AdProperties p = new AdProperties();
            ad = Admob.Instance();
            // += copies the event's handler list as it is now, so handlers attached to
            // onBannerEvent or onNativeBannerEvent after this call never receive SDK callbacks.
            ad.bannerEventHandler += onBannerEvent;
            ad.interstitialEventHandler += onInterstitial;
            ad.rewardedVideoEventHandler += onRewardedVideo;
			ad.nativeBannerEventHandler += onNativeBannerEvent;
            ad.initSDK(appID, p);
		}

        public void setAutoReLoadVideo(bool value)
        {
            autoReLoadVideo = value;
        }

        public void setRetryTimes(int value)
        {
            retryTimes = value;
        }
		
		
		public void showInterstitial(string interstitialID)
        {
            if (ad.isInterstitialReady())
            {
                ad.showInterstitial();
            }
            else
            {
                // When the ad is not ready this only requests a load; onInterstitial shows the ad
                // once onAdLoaded arrives.
                ad.loadInterstitial(interstitialID);
            }
        }
		
		
		public void loadRewardedVideo(string videoID)
		{
            lastVideoID = videoID;
            loadCount = 0;

			// Preloads without setting onLoading, so the load event alone does not display the
			// video.
			if(!ad.isRewardedVideoReady())
			{
                Debug.Log("RewardedVideo not ready,loadRewardedVideo");
				ad.loadRewardedVideo(videoID);
			}
		}

        public void showRewardedVideo(string videoID)
        {
            // Marks a pending show so the onAdLoaded handler displays the video if it had to be
            // loaded first.
            onLoading = true;

            loadCount = 0;
			
            if (ad.isRewardedVideoReady())
            {
                Debug.Log("showRewardedVideo  ready");
                ad.showRewardedVideo();
            }
            else
            {
                Debug.Log("showRewardedVideo not ready");
                ad.loadRewardedVideo(videoID);
            }

        }
		
		public void showBannerRelative(string bannerID) {
			// Banners use fixed names so that removeBanner can remove both by name.
			Admob.Instance().showBannerRelative(bannerID, AdSize.SMART_BANNER, AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
		}
		
		public void showBannerAbsolute(string bannerID) {
			Admob.Instance().showBannerAbsolute(bannerID, AdSize.BANNER, 20, 220, "mybanner");
		}
		
		public void showNativeBannerRelative(string nativeBannerID) 
		{
			Admob.Instance().showNativeBannerRelative(nativeBannerID, new AdSize(320, 280), AdPosition.BOTTOM_CENTER, 0, "defaultNativeBanner");
		}

		/// <summary>
		/// Both native banner methods share the name 'defaultNativeBanner', so one
		/// removeNativeBanner call clears either.
		/// </summary>
		public void showNativeBannerAbsolute(string nativeBannerID) 
		{
			Admob.Instance().showNativeBannerAbsolute(nativeBannerID, new AdSize(-1, 132), 0, 300, "defaultNativeBanner");
		}
		
		public void removeBanner() {
			Admob.Instance().removeBanner("defaultBanner");
			Admob.Instance().removeBanner("mybanner");
		}
		
		public void removeNativeBanner() {
			Admob.Instance().removeNativeBanner("defaultNativeBanner");
		}

        private void onRewardedVideo(string eventName, string msg)
        {
            Debug.Log("handler onAdmobEvent---" + eventName + "   " + msg);

            if (eventName == AdmobEvent.onAdLoaded)
            {
                if (onLoading)
                {
                    onLoading = false;
                    ad.showRewardedVideo();
                }
            }

            if (eventName == AdmobEvent.onAdClosed)
            {
                onLoading = false;
            }

            // Subscribers hear every rewarded event, after any automatic show and before any
            // retry.
            if (onRewardedVideoEvent != null)
            {
                onRewardedVideoEvent(eventName, msg);
            }

            if (eventName == AdmobEvent.onAdFailedToLoad)
            {
                if (autoReLoadVideo)
                {
                    loadCount++;
                    // Trace with retryTimes 3: failures raise loadCount to 1 and 2 and reload each
                    // time, and the third failure stops, giving three attempts in all.
                    if (loadCount < retryTimes)
                    {
                        ad.loadRewardedVideo(lastVideoID);
                    }
                }
            }
        }
		
		public void onInterstitial(string eventName, string msg)
        {
            Debug.Log("handler onInterstitial---" + eventName + "   " + msg);

            if (eventName == AdmobEvent.onAdLoaded)
            {
                onLoading = false;
                // Any interstitial load is shown right away, whichever call requested it.
                ad.showInterstitial();
            }

            if (eventName == AdmobEvent.onAdClosed)
            {
                onLoading = false;
            }

            if (onInterstitialEvent != null)
            {
                onInterstitialEvent(eventName, msg);
            }
        }
	}
}
