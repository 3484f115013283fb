/// <summary>
/// 动画
/// </summary>
public class AnimationKeysEx
{
    /// <summary>
    /// Fields are static readonly rather than const, so other assemblies read the current string at
    /// run time instead of a copy fixed at compile time. Every value equals its own field name.
    /// </summary>
    public static readonly string Big = "Big";

    /// <summary>  角色选择： 待机-确定-开始(场景动画1)-放松; </summary>
    public static readonly string ChoosePersonStandby = "ChoosePersonStandby";
    /// <summary>
    /// The fields are declared as Confirm, Relax, Start, which differs from the sequence in the
    /// summary above, so field order says nothing about playback order.
    /// </summary>
    public static readonly string ChoosePersonConfirm = "ChoosePersonConfirm";
    public static readonly string ChoosePersonRelax = "ChoosePersonRelax";
    public static readonly string ChoosePersonStart = "ChoosePersonStart";

    /// <summary>  游戏主城： 待机-放松;  </summary>
    public static readonly string MainSceneStandby = "MainSceneStandby";
    public static readonly string MainSceneRelax = "MainSceneRelax";

    /// <summary>  领奖场景： 领取奖品;  </summary>
    public static readonly string PrizeAwarding = "PrizeAwarding";

    /// <summary>  车库切换角色： 待机-领取-放松-开始(场景动画2) ;  </summary>
    public static readonly string ParkingStandby = "ParkingStandby";
    /// <summary>
    /// ParkingAction and GameStart join ParkingStandby as the garage keys.
    /// </summary>
    public static readonly string ParkingAction = "ParkingAction";
    public static readonly string GameStart = "GameStart";

    /// <summary>  玩家信息： Player_Info;  </summary>
    public static readonly string PlayerInfo = "PlayerInfo";

    /// <summary>  商场-Bool浏览  </summary>
    public static readonly string MallStandby = "MallStandby";
    /// <summary>
    /// The two Vip keys sit in the mall group and are plain strings with no link between them.
    /// </summary>
    public static readonly string MallShow = "MallShow";
    public static readonly string VipMallShow = "VipMallShow";
    public static readonly string VipBackShow = "VipBackShow";

    /// <summary>  首页 - Bool   手部浏览商城  </summary>
    public static readonly string HandHoldOn = "HandHoldOn";
    /// <summary>
    /// Each hand key has an Sb twin with a different string, so setting one does not set the other.
    /// </summary>
    public static readonly string HandHoldOnSb = "HandHoldOnSb";
    public static readonly string HandMallShow = "HandMallShow";
    public static readonly string HandMallShowSb = "HandMallShowSb";

    /// <summary>  挂件   -Dressup(Fashion) ;  </summary>
    /// 进入界面
    public static readonly string DressUpClothes = "DressUpClothes";
    /// <summary>
    /// Up and Low are keys separate from DressUpClothes, so code must name each one it uses.
    /// </summary>
    public static readonly string DressUpClothesUp = "DressUpClothesUp";
    public static readonly string DressUpClothesLow = "DressUpClothesLow";
    public static readonly string DressUpShoes = "DressUpShoes";
    public static readonly string DressUpHair = "DressUpHair";
    public static readonly string DressUpFace = "DressUpFace";
    public static readonly string DressUpWing = "DressUpWing";
    public static readonly string DressUpJew = "DressUpJew";
    public static readonly string DressUpFloat = "DressUpFloat";
    /// 增加一个饰品 
    public static readonly string DressUpFacepiece = "DressUpFacepiece";
    public static readonly string DressUpShoulderFly = "DressUpShoulderFly";
    /// <summary>
    /// The Hand keys mirror the eleven DressUp keys one for one with a Hand prefix; keep both lists
    /// in step when adding a slot.
    /// </summary>
    public static readonly string HandDressUpClothes = "HandDressUpClothes";
    public static readonly string HandDressUpClothesUp = "HandDressUpClothesUp";
    public static readonly string HandDressUpClothesLow = "HandDressUpClothesLow";
    public static readonly string HandDressUpShoes = "HandDressUpShoes";
    public static readonly string HandDressUpHair = "HandDressUpHair";
    public static readonly string HandDressUpFace = "HandDressUpFace";
    public static readonly string HandDressUpWing = "HandDressUpWing";
    public static readonly string HandDressUpJew = "HandDressUpJew";
    public static readonly string HandDressUpFloat = "HandDressUpFloat";
    /// 增加一个饰品名称键值
    public static readonly string HandDressUpFacepiece = "HandDressUpFacepiece";
    /// <summary>
    /// HandDressUpShoulderFly pairs with DressUpShoulderFly and ends the mirror.
    /// </summary>
    public static readonly string HandDressUpShoulderFly = "HandDressUpShoulderFly";
}
