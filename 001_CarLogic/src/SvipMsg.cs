using System.Collections.Generic;

[TableFile(PK = "id")]
public class SvipInfoItem : DUniqueInfo
{
	//bit:4位	txt	Unique PK	S6等级
	public int id;
	//bit:32位	txt	0	升级达到此等级所需经验
	public int exp;
	//bit:96位	txt	0	升级所需成长值（x级->y级，z级又开启）
	[TableColumn(Name = "growthValue", Sp = ";")]
	public List<string> growthValue;
	//bit:32位	txt	0	保级成长值
	public int declineValue;
	//bit:32位	txt	0	等级赠送祝福值
	public int levelGife;
	//bit:32位	txt	0	周赠送祝福值
	public int weekGife;
	//bit:32位	txt	0	金币加成
	public int goldAdd;
	//bit:32位	txt	0	经验加成
	public int expAdd;
	//bit:32位	txt	0	宠物热量奖励
	public int petEnergyValue;
	//bit:32位	txt	0	每日免费免签
	public int freeSigned;
	//bit:32位	txt	0	每日免费免入场
	public int freeEnter;
	//bit:32位	txt	0	周领取金币上限
	public int weekGoldLimit;
	//bit:32位	txt	0	保护免踢
	public int protectedKicked;
	//bit:32位	txt	0	其余加成
	public int otherPlus;
	//bit:32位	txt	0	超级会员商城-王者商城
	public int MallofKings;
	//bit:32位	txt	0	超级会员商城-专属免费
	public int exclusiveFreeOfCharge;
	//bit:32位	txt	0	超级会员商城-提前购买
	public int preOrder;
	//bit:32位	txt	0	超级会员商城-9.0折优惠
	public int shopDiscount;
	//bit:32位	txt	0	特殊昵称颜色
	public int specialNameColor;
	//bit:32位	txt	0	王者标识徽章
	public int KingMedal;
	//bit:32位	txt	0	个人信息条皇冠标记
	public int InfoStripBackground;
	//bit:32位	txt	0	特殊房间背景
	public int specialBackground;
	//bit:32位	txt	0	单机游戏
	public int singlePlay;
	//bit:32位	txt	0	入场提示
	public int enterRoomPrompt;
	//bit:32位	txt	0	房间中聊天框背景
	public int paopaoBG;
	//bit:32位	txt	0	个人信息界面背景
	public int personInfoBG;
	//bit:32位	txt	0	专属宝箱
	public int exclusiveBox;
	//bit:32位	txt	0	形象照
	public int persinPhoto;
	//bit:32位	txt	0	匹配加成
	public int MatchingAdd;
	//bit:32位	txt	0	独享号角
	public int horn;
}

/// <summary>
/// One row per privilege. The value column is kept as text and is not parsed here.
/// </summary>
[TableFile(PK = "id")]
public class SvipInfoItemFunction : DUniqueInfo
{
	//bit:32位	txt	0	等级配置ID
	public int id;
	//bit:32位	txt	0	特权分组
	public int groupId;
	//bit:32位	txt	0	特权标识名称
	public string name;
	//bit:32位	txt	0	特权标识资源
	public string icon;
	//bit:32位	txt	0	生效参数
	public string value;
	//bit:32位	txt	0	描述
	public string des;
}
