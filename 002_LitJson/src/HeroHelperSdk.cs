/*
 * Turns the downloaded configuration into the JSON string that the helper plugin expects and
 * starts HeroHelperPlugin with it. It does nothing outside the SDK environment or when the config
 * turns the helper off.
 */
using LitJson;

public class HeroHelperSdk : SdkInstance
{

    private static HeroHelperSdk _instance;
    public static HeroHelperSdk Instance
    {
        get
        {
            return _instance ?? (new HeroHelperSdk());
        }
    }

    public void OnDownloadFinished(JsonData cfgData)
    {
        if (EnvUtil.IsSdk() == false)
            return;
        JsonData helperCfg = new JsonData();
        // Missing WeChat or channel keys fall back to the string "0", and a missing herohelperOpen
        // counts as enabled.
        string weChatAppId = cfgData.ContainsKey("weChatAppId")?cfgData.Get<string>("weChatAppId"): "0";
        string weChatAppSecret = cfgData.ContainsKey("weChatAppSecret")? cfgData.Get<string>("weChatAppSecret"): "0";
        string msdkChannelID=cfgData.ContainsKey("channelId")? cfgData.Get<string>("channelId"): "0";
        bool switchOpen = cfgData.ContainsKey("herohelperOpen") ? cfgData.Get<bool>("herohelperOpen"): true;

        // Unlike the keys above, heroHelperDebug is read without a ContainsKey check; its one
        // value feeds three switches: heroHelperSdkDebug, log and debugUrlSwitch.
        string helperDebugSwitch = cfgData.Get<string>("heroHelperDebug");
        helperCfg["heroHelperSdkDebug"] = helperDebugSwitch;//true/false
        helperCfg["appKeyHelperSdk"] = "YOUR_HELPER_APP_KEY";
        helperCfg["gameIdHelperSdk"] = "6";//游戏标识
        helperCfg["channelId"] = msdkChannelID;
        helperCfg["log"] = helperDebugSwitch;
        helperCfg["debugUrlSwitch"] = helperDebugSwitch;
        helperCfg["RefreshSwitch"] = "true";


        helperCfg["qqAppId"] = "YOUR_QQ_APP_ID";//拉起手Q使用的必须参数AppId
        helperCfg["qqAppKey"] = "YOUR_QQ_APP_KEY";//拉起手Q使用的必须参数AppKey
        helperCfg["weChatAppId"] = weChatAppId;//拉起微信使用的必须参数，不需要则忽略
        helperCfg["weChatAppSecret"] = weChatAppSecret;//拉起微信使用的参数，不需要则忽略
        helperCfg["weiboAppKey"] = "YOUR_WEIBO_APP_KEY";//拉起微博客户端使用的微博AppKey参数，不需要则忽略

        // HeroHelperPlugin.InitSDK runs its body only once, so a later download with the helper
        // open does not set it up again.
        if (switchOpen == true)
        {
            D.Log("HeroHelperSdk init Here");
            HeroHelperPlugin.Instance.InitSDK(helperCfg.ToJson());
        }
    }
    public void OnGameAwake(JsonData cfgData)
    {

    }

}
