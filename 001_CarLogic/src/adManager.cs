/*
 * Wraps an AdMob SDK object to show interstitial and rewarded video ads and to claim server
 * rewards for watched videos. Instance builds the object on first use and runs Start once, which
 * sets the ad unit ids, subscribes both event handlers and preloads a rewarded video. isPlayVideo
 * blocks a second ad while one is open and is cleared when an ad closes or fails to load. For a
 * rewarded video, the completed event marks the gift as earned and the close event then requests
 * it after a one second delay. ReceiveGift, called from adReceiver, shows the items and updates
 * the remaining count.
 */
using System.Collections.Generic;
using UnityEngine;
using NetModule;
using SimpleJSON;

public class adManager
{
	private static adManager instance;
	private bool isPlayVideo;
	/// <summary>
	/// The isAward flag of the latest rewarded request; a gift is requested on close only when it
	/// is true.
	/// </summary>
	private bool isRewardTemp;
	private bool isGotGift;
	/// <summary>
	/// Public flag set true whenever an ad is shown and cleared only by RequestAdGift.
	/// </summary>
	public bool isCloseSerAd = false;

	private string appID = string.Empty;
	private string bannerID = string.Empty;
	private string interstitialID = string.Empty;
	private string videoID = string.Empty;
	private string nativeBannerID = string.Empty;
	private admobSDK.admobObj adObj;
    //视频次数
    private int RewardVideoLeftCount = 1;

    public static adManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new adManager();
                instance.Start();
            }
            return instance;
        }
    }

	// Use this for initialization
	void Start()
	{
		Debug.Log("start unity demo-------------");
		appID = "YOUR_ADMOB_APP_ID";
		bannerID = "YOUR_ADMOB_BANNER_ID";
		interstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
		videoID = "YOUR_ADMOB_REWARDED_VIDEO_ID";
		nativeBannerID = "YOUR_ADMOB_NATIVE_BANNER_ID";
		if (adObj == null)
		{
			adObj = new admobSDK.admobObj();
			// Removing before adding keeps each handler attached once; delegates made from the
			// same method on the same object compare equal, so the removal matches.
			adObj.onRewardedVideoEvent -= new admob.Admob.AdmobEventHandler(onRewardedVideoEvent);
			adObj.onRewardedVideoEvent += new admob.Admob.AdmobEventHandler(onRewardedVideoEvent);
			adObj.onInterstitialEvent -= new admob.Admob.AdmobEventHandler(onInterstitialEvent);
			adObj.onInterstitialEvent += new admob.Admob.AdmobEventHandler(onInterstitialEvent);
			adObj.initAdmob(appID);
			adObj.loadRewardedVideo(videoID);
		}
	}

	/// <summary>
	/// 设置重新加载有奖视频
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void setAutoReLoadVideo(bool value)
	{
		if (adObj != null)
			adObj.setAutoReLoadVideo(value);
	}
	/// <summary>
	/// 设置重新加载有奖视频次数
	/// </summary>
	/// <param name="value">Value.</param>
	public void setRetryTimes(int value)
	{
		if (adObj != null)
			adObj.setRetryTimes(value);
	}

	public void OnBtnAdClick1(bool isAward = false)
	{
		// Ignored while any ad is open.
		if (this.isPlayVideo)
			return;

		this.isPlayVideo = true;
		adObj.showInterstitial(this.interstitialID);
        isCloseSerAd = true;
	}

	/// <summary>
	/// 显示有奖视频
	/// </summary>
	/// <param name="isAward">If set to <c>true</c> is award.</param>
	public void OnBtnRewardedAdClick(bool isAward = false)
	{
        // The remaining-count check runs first and only toasts; a count of 0 or less blocks the
        // video.
        if(RewardVideoLeftCount <= 0)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ADMOB_LIMIT_MSG"), 2.0f, ToastMark.correct);
            return;
        }

        // These flags are reset before the playing check, so a call made while an ad is open still
        // overwrites them for the ad on screen.
        isRewardTemp = isAward;
        isGotGift = false;
        if (this.isPlayVideo)
            return;

		this.isPlayVideo = true;
		adObj.showRewardedVideo(this.videoID);
        //广告开始时关闭广告
        isCloseSerAd = true;
	}

	private void onRewardedVideoEvent(string eventName,string msg){
		UnityEngine.Debug.Log("adManager onRewardedVideoEvent---"+eventName+"   "+msg);
		if(eventName == admob.AdmobEvent.onAdOpened){
			
		}
		if(eventName == admob.AdmobEvent.onAdLoaded){
			
		}
		// Closing clears the playing flag; if the completed event set isGotGift and the request
		// asked for a reward, RequestAdGift is scheduled 1.0 second later through the global
		// delegate view.
		if(eventName == admob.AdmobEvent.onAdClosed){
			this.isPlayVideo = false;
            if (isGotGift && isRewardTemp)
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(RequestAdGift,1.0f);
            }
		}
        //发广告次数奖励
        if(eventName == admob.AdmobEvent.onRewardedVideoCompleted)
        {
            //给个标志类型用于看视频后领取奖励轮盘
            isGotGift = true;
        }
		// A load failure only frees the playing flag; no gift is requested.
		if(eventName == admob.AdmobEvent.onAdFailedToLoad){
			this.isPlayVideo = false;
			
		}
	}

    public void RequestAdGift()
    {
        // The request carries no fields; the result arrives as GIFT_RESULT_RECEIVE and adReceiver
        // routes it to ReceiveGift.
        isCloseSerAd = false;
        NetPacket pack = new NetPacket();
        NetManager.Instance.GSend(pack, (int)ProtocolMain.ADMOB, (int)AdmobSUb.GIFT_SEND);

        
    }

    /// <summary>
    /// Asks the server for the remaining video count, answered as NUMBER_RECEIVE.
    /// </summary>
    public void RequestAdmodCount()
    {
        NetPacket pack = new NetPacket();
        NetManager.Instance.GSend(pack, (int)ProtocolMain.ADMOB, (int)AdmobSUb.NUMBER_SEND);

    }

    public void ReceiveGift(NetPacket pack)
    {
        // rtCode is read with the non-generic GetField and cast to int.
        int res = (int)pack.GetField("rtCode");
        Debug.Log("ReceiveGift result:"+res);
        List<int> templateIds;
        List<int> counts;
        List<int> timeLefts;

        int leftCount;
        //templateId 礼物的templateId
        //count 礼物的数量
        //timeLeft 如果是有期限的物品，剩余时间，单位秒
        templateIds = pack.GetField<List<int>>("templateIds");
        counts = pack.GetField<List<int>>("counts");
        timeLefts = pack.GetField<List<int>>("timeLefts");
        leftCount = pack.GetField<int>("leftCount");
        // The remaining count is applied whatever the result code.
        SetRewardVideoLeftCount(leftCount);

        if(res == 0)
        {
            List<ObtainItemData> items = new List<ObtainItemData>();
            // The three lists are parallel by index, and timeLefts values, in seconds, are copied
            // into nDays unchanged.
            for(int i = 0; i < templateIds.Count; i++)
            {
                ObtainItemData itemData = new ObtainItemData();
                itemData.nTemplateId = templateIds[i];
                itemData.nCount = counts[i];
                itemData.nDays = timeLefts[i];
                items.Add(itemData);
            }
            //飘Toast获得物品飘字
            WindowPriorityMessageQueue.SendItemObtainMessage(items, string.Empty);
            isGotGift = false;
        }
        else
        {
            // Any non-zero code shows the limit message; both branches clear isGotGift, so a later
            // close cannot request the gift again.
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ADMOB_LIMIT_MSG"), 2.0f, ToastMark.correct);
            isGotGift = false;
        }
    }

	private void onInterstitialEvent(string eventName,string msg){
		UnityEngine.Debug.Log("adManager onInterstitialEvent---"+eventName+"   "+msg);
		if(eventName == admob.AdmobEvent.onAdOpened){
			
		}
		if(eventName == admob.AdmobEvent.onAdLoaded){
			
		}
		// Interstitials never request a gift; close and load failure only free the playing flag.
		if(eventName == admob.AdmobEvent.onAdClosed){
			this.isPlayVideo = false;
		}
		if(eventName == admob.AdmobEvent.onAdFailedToLoad){
			this.isPlayVideo = false;
		}
	}

    /// <summary>
    /// 获取剩余视频领取次数
    /// </summary>
    public int GetRewardVideoCount()
    {
        return RewardVideoLeftCount;
    }

    public void SetRewardVideoLeftCount(int count)
    {
        Debug.Log("Reward VideoLeft Count:"+count);
        RewardVideoLeftCount = count;
    }
}
