/// <summary>
/// Plain data holder for one VIP level's privileges, filled by Vip_ReceiveData from a reply packet
/// and cached per level by VipSuperPowerConfig.
/// </summary>
public class Vip_SuperPowerVo
{
	/// <summary>
	/// Serves as the cache key, and the reply handlers compare it with the level they requested.
	/// </summary>
	public int Vip_Level;
	public int Vip_Money;
	public int Vip_GiftItem;
	/// <summary>
	/// String fields start empty rather than null, but a reply overwrites them with whatever the
	/// packet holds.
	/// </summary>
	public string Vip_GiftDress = string.Empty;
	public int Vip_CarId;
    public int Vip_RoleAction;//玩家动作
    public int Vip_CoupeAction;//情侣动作
    public int Vip_MaxFriend;
	public string Vip_VipLabel = string.Empty;
	public string Vip_LoginNotice = string.Empty;
	public int Vip_CanGift;
	public int Vip_BuyGiftItem;
	public int Vip_GiftPrice;
	public int Vip_PromotionPrice;
    public int Vip_Currency;//微聊,房间聊天货币(0-钻石，1-金币)
    public int Vip_Ornaments;//头饰动作
    public string Vip_HeadFrame = string.Empty;
    public string Vip_WChatColor = string.Empty;
    public int Vip_RoomChatBubble;//聊天气泡
    public string Vip_RoomChatColor = string.Empty;
	public int Vip_MainAction;//开场动作
	public int Vip_MainEffect;//场景特效
	public int Vip_BgHorn;//房间喇叭背景
	public int Vip_BgRoom;//房间背景
	public int Vip_OtherAction;//其他动作
	public int Vip_RoomStick;// 房间置顶
	public int Vip_DeclineInterVal;//订单间隔时间
	public int Vip_WchatInterval;//微聊间隔时间
	public int Vip_IsBuyGift;//是否已购买礼包
	/// <summary>
	/// Read by IsMaxVipLevel as the threshold it compares with the player's level.
	/// </summary>
	public int Vip_MaxVipLevel;//最大vip等级
    public string Vip_RoomAction = string.Empty;//房间动作
    public string Vip_RoomTips = string.Empty;//房间加入提示
    public Vip_SuperPowerVo()
	{

	}
}
