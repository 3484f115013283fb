/*
 * Config table row holding one channel's share app keys. GetParamByChannelId returns the first row
 * for a channel id, or null when none matches, and the share setup treats null as sharing being
 * off.
 */
using System.Linq;

/// <summary>
/// 存储分享相关参数的配置
/// </summary>
[TableFile(Name = "channelShare.bytes")]
public class ShareParamConfigItem: DBaseInfo 
{
    public string channelId;
    public string channelName = string.Empty;
    public string bundleId = string.Empty;
    public string weChatAppId = string.Empty;
    public string weChatAppSecret = string.Empty;
    public string weiBoAppId = string.Empty;
    public string weiBoAppSecret = string.Empty;

    public static ShareParamConfigItem GetParamByChannelId(string ChannelId)
    {
        return TableReader.GetInfos<ShareParamConfigItem>(info => info.channelId == ChannelId).FirstOrDefault();
    }
}
