/*
 * Declares the shared enumerations, delegates and interfaces that the rest of the program refers
 * to across several namespaces. It has no logic of its own: the behaviour lives in the types that
 * switch on these values or implement these contracts. Many enums pin explicit numbers, so those
 * values stay the same even if members are reordered. Enums left to auto-number depend on
 * declaration order, so inserting a member shifts every later value.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using UnityEngine;
using CarRaceLogic;

public enum TitleLevel
{
	/// <summary>
	/// Numbering starts at 1, so TitleGrade_2 is 2 and TitleGrade_3 is 3, and default(TitleLevel),
	/// which is 0, is not a named member.
	/// </summary>
	TitleGrade_1 = 1,
	TitleGrade_2,
	TitleGrade_3
}

public enum UpgradeType
{
	Upgrade_Low = 0,
	Upgrade_High,
}

public enum TipFrameCategory
{
	FriendApplyUI = 0,
	FriendHouseUI,
}

public enum UIDepthType
{
	/// <summary>
	/// The depth values run from 2 to 5 rather than from 0, so Level1 is 2 and Level4 is 5.
	/// </summary>
	Level1 = 2,
	Level2 = 3,
	Level3 = 4,
	Level4 = 5,
}

public enum UI3DParkingTweenMode
{
    None = 0,
    ToRight = 1,
    ToLeft = 2,
}

public enum ThroughRaceMode
{
    /// <summary>
    /// Values come in groups of ten, and the members inside a group take consecutive numbers, such
    /// as ANGEL 41 through GAS_ITEM 45. Any new member needs an explicit number so the others stay
    /// fixed.
    /// </summary>
    RACE = 10,
    ITEM = 20,
    TIME_LIMIT = 30,
	SPECIAL_ITEM = 40,
	ANGEL = 41,
	SHOOT_ITEM = 42,
	TRIGGER_ITEM = 43,
	INK_BOTTLE = 44,
	GAS_ITEM = 45,
	SPECIAL_RACE = 50,
	MANY_GAS = 51,
	CONTROL_REVERT = 52,
    REWARD = 60,
    tutorialGame1 = 71,
    tutorialGame2 = 72,
    tutorialGame3 = 73,
}

public enum Through_SkillPractice
{
    /// <summary>
    /// 加速训练
    /// </summary>
    SkillPractice_Accelerate = 1,
    /// <summary>
    /// 飘移训练
    /// </summary>
    SkillPractice_Drift = 2,
    /// <summary>
    /// 防御训练
    /// </summary>
    SkillPractice_Defense = 3,
    /// <summary>
    /// 减速训练
    /// </summary>
    SkillPractice_WaterBomb = 4,
}

public enum UIPersonInfoWindowSubId
{
    GameInfo = 0,
    PersonInfo = 1,
    CarInfo = 2,
    CarLogoInfo = 3,
    PhotoInfo = 4,
    None = 5,
}

/// <summary>
/// 弹框 Style
/// </summary>
public enum TipStyle
{
	/// <summary>
	/// Each style is a distinct power of two, so styles can be OR-ed together and tested with a
	/// bitwise AND. For example, ArrowTip | MouseTip is 6. The type has no [Flags] attribute, so a
	/// combined value prints as its number.
	/// </summary>
	None = 0,
	DialogTip = 1,	// 弹框指引
	ArrowTip = 2,	// 箭头指引
	MouseTip = 4,	// 鼠标点击指引
    FloatTip = 8,   //浮动提示框
    BackPanelTip = 16, //背景框
    CustomAction = 32,//自定义行为
	TweenMouse = 64,	//镜头、鼠标拖动指引
	RedPoint = 128,	// 红点提示
}

/// <summary>
/// 职称等级
/// </summary>
public enum TitleType
{
    /// <summary>
    /// None is 0 and is the default value of a TitleType field.
    /// </summary>
    None,
    RisingStar, 
}

public enum VIPType
{
	VIP0,
	VIP1,
	VIP2,
}

public enum raceModelBGType
{
	/// <summary>
	/// Numbering starts at 1, so the zero default of this type names no background.
	/// </summary>
	_BGPvp = 1,
	_BGPve = 2,
	_BGMap = 3,
	_BGDrivingLicense = 4,
	_BGWeek = 5,
	_BGTotal = 6,
    _BGSeason = 7,
    _BGShip = 8, //匹配页面背景
    _BGRelay = 9,   //接力
    _BGBounty = 10,  //赏金
	_BGFriends = 11, // 普通车友会
	_BGMarry = 12,   //情侣车友会
	_BGCupid = 13,   //丘比特车友会
	_BGChampion = 14, //年终冠军赛
	_BGFriendPlaza = 15, //车友会广场
	_BGEntertainment = 16, //娱乐池
	_BGCompetition = 17, //竞技池
	_BGCops = 18, //警匪模式
	_BGFlashSale = 19,
};

public enum ToastMark
{
    correct,
    error,
}

public enum TopTipType
{
    /// <summary>
    /// 任务未完成
    /// </summary>
    UnfinishedTask,
}


public enum TradeState
{
    Scuess,
    Faild,
}

/// <summary>
/// 更新道具类型
/// </summary>
public enum UpdateItemType
{
    /// <summary>
    /// None is the zero value, so a freshly declared UpdateItemType reads as None until it is
    /// assigned.
    /// </summary>
    None,   // 初始值

    Update, // 类型数量值更新

    Remove, // 同类型移除一个

    Add,    // 添加新类型
}

public delegate void UpdateBonesDelegate(SkeletonRenderer skeletonRenderer);

namespace Assets.Scripts.Custom.Utils
{
    public enum RenderType
    {
        FRONT = 0,
        BACK,
        /// <summary>
        /// positive is an alias for FRONT and holds the same value, 0; BACK is 1.
        /// </summary>
        positive = FRONT,
    }
}

namespace NetModule
{
    public enum MYPKG_FIELD_TYPE
    {
        /// <summary>
        /// Scalar field kinds run from 0 to 14.
        /// </summary>
        EMFT_NONE = 0,
        EMFT_CHAR = 1,
        EMFT_UCHAR = 2,
        EMFT_SHORT = 3,
        EMFT_USHORT = 4,
        EMFT_BOOLEAN = 5,
        EMFT_INT = 6,
        EMFT_UINT = 7,
        EMFT_LONG = 8,
        EMFT_ULONG = 9,
        EMFT_FLOAT = 10,
        EMFT_DOUBLE = 11,
        EMFT_STRING = 12,
        EMFT_BIN = 13,
        EMFT_PKG = 14,

        /// <summary>
        /// Each vector kind equals its scalar kind plus 127, so all vector values fall in 128 to
        /// 141 with bit 0x80 set. For example, EMFT_INT is 6 and EMFT_INT_VECTOR is 133.
        /// </summary>
        EMFT_CHAR_VECTOR = 128,
        EMFT_UCHAR_VECTOR = 129,
        EMFT_SHORT_VECTOR = 130,
        EMFT_USHORT_VECTOR = 131,
        EMFT_BOOLEAN_VECTOR = 132,
        EMFT_INT_VECTOR = 133,
        EMFT_UINT_VECTOR = 134,
        EMFT_LONG_VECTOR = 135,
        EMFT_ULONG_VECTOR = 136,
        EMFT_FLOAT_VECTOR = 137,
        EMFT_DOUBLE_VECTOR = 138,
        EMFT_STRING_VECTOR = 139,
        EMFT_BIN_VECTOR = 140,
        EMFT_PKG_VECTOR = 141,
    }
}

namespace CarLogic
{
    /// <summary>
    /// The underlying type is byte, so every value must stay at or below 255.
    /// </summary>
    public enum RaceProtocolExt : byte
    {
        /// <summary>
        /// Auto-numbering runs from 18 up to PLAYER_POLICE_DESTROY_CS at 34. Inserting a member in
        /// this run renumbers every member after it.
        /// </summary>
        PLAYER_HIT_BOSS_CS = 18,
        ROOM_BOSS_RESULT_S,
        ROOM_QUALIFYING_RESULT_S,
        PLAYER_UPDATE_TACIT_C,
        ROOM_UPDATE_TACIT_S,
        PLAYER_SEND_COUPLE_EVENT_C,
        ROOM_COUPLE_RESULT_S,
        PLAYER_COUPLE_SYNC_POS_C,
        PLAYER_START_CUPID_CAR_C,
        ROOM_START_CUPID_CAR_S,
        PLAYER_USE_CUPID_GAS_CS,
        PLAYER_USE_LOVESHOW_CS,
        ROOM_CAMPION_RESULT_S,
        PLAYER_COMPLETE_POLICE_SPECIAL_TASK_CS,
        PLAYER_UPDATE_POLICE_LEVEL_CS,
        ROOM_POLICE_RESULT_S,
        PLAYER_POLICE_DESTROY_CS,
        /// <summary>
        /// RACE_PING restarts numbering at 100, so RACE_GENERATE_ITEM is 101 and GAME_MSG_END is
        /// 102.
        /// </summary>
        RACE_PING = 100,
        RACE_GENERATE_ITEM,
        GAME_MSG_END,
    };
}

namespace CarRaceGlobal
{
    public enum DataState
    {
        NONE = 0,
        LOADING = 1,
        DONE = 2,
    }
}

namespace CarRaceLogic
{
    public enum ResType
    {
        Normal,
        Character,
        Pet,
        Car,
    };

    public static class RaceDefineEx
    {
        /// <summary>
        /// These are const fields, so their values are compiled into every caller that uses them.
        /// Changing one needs the callers to be rebuilt.
        /// </summary>
        public const string ItemBoxRowName = "Row";
        public const string PetSkill_BackAcceleration = "RaceEffects/Scene/luohoubuchang";
        public const string PetSkill_TenSecond = "RaceEffects/Scene/zuihouchongchi";
        public const string PetSkill_GasKeep = "RaceEffects/Scene/jianren";
        public const float PetSkillModelSize = 0.3f;
    }

    public enum RaceStatus
    {
        /// <summary>
        /// The states are implicitly numbered 0 to 6 in the order listed, which follows the
        /// sequence the inline comments describe.
        /// </summary>
        LOADING,                    // 资源加载中 --等待创建赛车
        PRE_NAVIGATE,               // 导航数据计算中 --赛车创建后，要计算路径点
        START_REVERT_COUNT,         // 开场倒计时 --计算路点后，才发送开场倒计时消息，否则计算路径会很耗时间
        WAIT_FOR_RACING,            // 等等比赛信号  --开场倒计时结束后
        RACING,                     // 比赛进行中 --收到比赛信号，看比赛状态
        END_REVERT_COUNT,           // 结束倒计时，--用于决定用户是否继续游戏（复活）
        REACH_END,                  // 到达终点 --等待结算 
    }

    public enum RaceControlType
    {
        TOUCH_ONLY = 0, // 纯触屏
        VIRTUAL_KEY_A, // 左右触屏 油门刹车键
        VIRTUAL_KEY_B, // 左右触屏 油门键
        VIRTUAL_KEY_C, // 左右触屏 直接漂移键
    }

    /// <summary>
    /// 加速条类型
    /// </summary>
    public enum SpeedBarStyle
    {
        ItemRace = 0,
        SpeedRace,
        CoupleItemRace,
        CoupleSpeedRace,
    }

    /// <summary>
    /// 氮气条类型
    /// </summary>
    public enum GasBarStyle
    {
        /// <summary>
        /// HideAll is 0, so an unset GasBarStyle hides the bar.
        /// </summary>
        HideAll = 0,
        ItemRace,
        SpeedRace,
        ItemTeamRace,
        SpeedTeamRace,
        CoupleItemRace,
        CoupleSpeedRace,
    }

    public enum GasType
    {
        Single,
        Team,
        CoupleSingle,
        CoupleLove,
    }

    public enum PVEConditionID
    {
        /// <summary>
        /// INVALID sits at -1, below NONE, so it can never collide with a real condition ID, all of
        /// which start at 1.
        /// </summary>
        INVALID = -1,
        NONE = 0,
        RANK = 1,       // 排名
        HITWALL = 2,    // 碰撞
        TIME = 3,       // 时间
        USEITEM = 4,    // 持有道具
        COLLECTGAS = 5, // 收集氮气
        HITITEM = 6,    // 击中道具
        PERFECTDRIFT = 7,// 完美飘移
        USECAR = 8,     // 使用车辆
        QTE = 9,     // qte判定
        ABORTITEM = 10, // 弃用道具
    }

    //通关模式赛车玩法枚举
    public enum RaceGasDriftEnd
    {
        OnDriftEndGasRed,
        OnDriftEndGasBlue,
    }

    public enum PVEConditionState
    {
        FINISH = 0, //完成
        FAIL = 1,   // 失败
        PROGRESS = 2, //进行中
    }

    /// <summary>
    /// 情侣模式下跑与跟随比赛状态
    /// </summary>
    public enum CoupleRaceEventType
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a named couple event.
        /// </summary>
        CupidCar = 1,       // 爱情列车
        LoveShow = 2,       // 爱情表演
        GasToPartner = 3,   // 输送氮气
        RaceItemSuccess = 4,   // 道具跑涡轮
    }

    public interface IThroughRaceManager
    {
        /// <summary>
        /// The only member is a read-write card info property.
        /// </summary>
        ThroughCardInfo CardInfo { get; set; } 
    }
}
namespace FastShadowReceiver
{
    public interface IProjector
    {
        Vector3 position { get; }
        Vector3 direction { get; }
        bool isOrthographic { get; }
        float farClipPlane { get; }

        /// <summary>
        /// 求出几何体相对于投影矩阵的坐标
        /// </summary>
        /// <param name="vertices"></param>
        /// <param name="plane"></param>
        void GetPlaneIntersection(Vector3[] vertices, Plane plane);

        /// <summary>
        /// 构造投影平面
        /// </summary>
        /// <param name="clipPlanes"></param>
        /// <param name="clipPlaneTransform"></param>
        void GetClipPlanes(ref ClipPlanes clipPlanes, Transform clipPlaneTransform);
        /// <summary>
        /// This overload also takes an ITransformPredictor. Both overloads pass clipPlanes by ref,
        /// so the implementation writes its result into the caller's variable.
        /// </summary>
        void GetClipPlanes(ref ClipPlanes clipPlanes, Transform clipPlaneTransform, ITransformPredictor predictor);
    }

    /// <summary>
    /// 转换预测器接口
    /// </summary>
    public interface ITransformPredictor
    {
        /// <summary>
        /// 预测距离
        /// </summary>
        /// <returns></returns>
        Bounds PredictNextFramePositionChanges();

        /// <summary>
        /// 预测角度
        /// </summary>
        /// <returns></returns>
        Bounds PredictNextFrameEulerAngleChanges();
    }
}
namespace com.ootii.Messages
{
    /// <summary>
    /// Handlers take the message as their single argument and return nothing.
    /// </summary>
    public delegate void MessageHandler(IMessage rMessage);
}
namespace Spine
{
    public enum AttachmentType
    {
        region, boundingbox, mesh, skinnedmesh
    }

    public interface TextureLoader
    {
        /// <summary>
        /// Load receives the atlas page and a path. Unload takes a plain object, so the
        /// implementation must recognise the texture type it created in Load.
        /// </summary>
        void Load(AtlasPage page, string path);

        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat, ClampToEdge, Repeat
    }

    /// <summary>
    /// 时间线接口
    /// </summary>
    public interface Timeline
    {
        /// <summary>
        /// Apply receives both the previous time and the current time together with a list of
        /// events and an alpha value.
        /// </summary>
        void Apply(Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha);
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// 屏幕整体特效——灯光
    /// </summary>
    public enum LensflareStyle34
    {
        /// <summary>
        /// The values are pinned explicitly, from 0 to 2.
        /// </summary>
        Ghosting = 0, Anamorphic = 1, Combined = 2,
    }

    public enum TweakMode34
    {
        Basic = 0, Complex = 1,
    }

    public enum HDRBloomMode
    {
        /// <summary>
        /// Auto is 0 and is therefore the default mode.
        /// </summary>
        Auto, On, Off,
    }

    public enum BloomScreenBlendMode
    {
        /// <summary>
        /// Screen is 0, the default blend mode, and Add is 1.
        /// </summary>
        Screen = 0, Add = 1,
    }
}
