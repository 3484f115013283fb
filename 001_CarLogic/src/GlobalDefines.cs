using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 各种常量定义
/// </summary>
public class GlobalDefines
{
    /// <summary>
    /// Fixed language used wherever GlobalDefines.Lang is read; there is no runtime switch here.
    /// </summary>
    public const Languague Lang = Languague.zh_CN;
    /// <summary>
    ///游戏背景音乐路径
    /// </summary>
    public const string SCENE_BGM_PATH = "Audio/SceneBGM/";

    public const string LAYER_ROAD = "Road";

    public const string GAME_NAME = "CarRace";

    public const string UI_ROOT = "UI Root (2D)";
    public const string UI_CAMERA = "Camera";
    public const string GLOBAL_UI_PREFAB_PATH = "ResPublicUI/Prefabs/";
    /// <summary>
    /// 登录，创建角色，选择角色界面挂在UIRoot上
    /// </summary>
    public const string ROOT_PREFAB = GLOBAL_UI_PREFAB_PATH +"UIRoot";
    /// <summary>
    ///глобальные объекты UI, объект с тегом Global не удаляется при загрузке новой сцены. 
    /// </summary>
    public const string GLOBAL_ROOT_PREFAB = GLOBAL_UI_PREFAB_PATH + "GlobalUIRoot";
    /// <summary>
    /// 服务器列表路径
    /// </summary>
    public const string SERVER_LIST = "Public/serverlist";
    public const string CAR_CUBEMAP = "ResPublicMisc/CubeCarShow";
    public const string CAR_SHOW_LIGHT = "ResPublicMisc/CarLight";
    /// <summary>
    /// 设置赛车颜色的属性名
    /// </summary>
    public const string CAR_COLOR_NAME = "_Color";

    /// <summary>
    /// 游戏登录场景，登录成功界面
    /// </summary>
    public const int LOGIN_SUB_LOGIN = 1;
    /// <summary>
    /// 游戏登录场景，注册成功界面
    /// </summary>
    public const int LOGIN_SUB_REGISTER = 2;
    /// <summary>
    /// 车房间场景名
    /// </summary>
    public const string RoomLevelName = "GameRoom";
    /// <summary>
    /// 个人信息场景名
    /// </summary>
    public const string PerInfoLevelName = "PersonInfo";
    /// <summary>
    /// 游戏大厅场景名
    /// </summary>
    public const string HallLevelName = "GameHall";



    //SDK调用所需变量
    public const string className1 = "com.welveren.utils.ProcessesUtil";
    /// <summary>
    /// Java class names resolved through the platform bridge; they must match the native plugin
    /// exactly.
    /// </summary>
    public const string className2 = "com.welveren.utils.DevicesInfo";
    /// <summary>
    /// 对应渲染层的Layer
    /// </summary>
    public const int RenderLayer = 10;
    //camera default culling mask value
    public const int DefaultLayer = 0;
    /// <summary>
    /// Unity layer indices, valid only in 0 to 31, and must agree with the project's layer
    /// settings.
    /// </summary>
    public const int UILayer = 7;
    //CameraCuttingMask cam Tstart default culling mask value

    public const int CamDefaultLayer = 1;

    /// <summary>
    /// Negative codes are raised on the client side; positive ones such as 1003 and 1028 are
    /// compared against codes from the server.
    /// </summary>
    public const int DISCONNECT_ERROR_CODE=-100;
    // 清空 账户
    public const int CLEAR_ACCOUNT_CODE = 1003;

    /// <summary>
    /// 和SDK相关的错误码
    /// </summary>
    public const int SDK_ERROR = 6;
    /// <summary>
    /// 未知错误
    /// </summary>
    public const int OTHER_ERROR = -1;
    /// <summary>
    /// 游戏资源需要更新
    /// </summary>
    public const int GAME_RESOURCE_UPDATE = -2;
    //游戏加速
    public const int GAME_SPEED_UP = -3;
    /// <summary>
    /// 游戏被别处登录
    /// </summary>
    public const int GAME_Login_ByOther = -4;
    /// <summary>
    /// 重复登录 1002
    /// </summary>
    public const int GAME_Login_Repeat = -5;
    //权限限制
    public const int GAME_Vip_Tip = 10000;
    //特权限制
    public const int GAME_Svip_tip = 9999;

    /// <summary>
    /// 游戏聊天失败
    /// </summary>
    public const int GAME_Chat_Tip = 1028;
    /// <summary>
    /// 角色在车房间和个人信息场景中的位置
    /// </summary>
    public static Vector3 actorPos = new Vector3(50.27f, -1.18f, 1.18f);
    /// <summary>
    /// Euler angles in degrees, applied together with actorPos; changing one without the other
    /// misaligns the pose.
    /// </summary>
    public static Vector3 actorAng = new Vector3(0, 183.87f, -1.54f);


    /// <summary>
    /// 车在车房间和个人信息场景中的位置
    /// </summary>
    public static Vector3 carPos = new Vector3(49.60784f, -0.839562f, 1.764803f);

    /// <summary>
    /// The -144 yaw turns the car toward the camera in the room and personal info scenes.
    /// </summary>
    public static Vector3 carAng = new Vector3(0.4f, -144f, -0.6f);

    public static Vector3 actorPos_Mall = new Vector3(1.2f, -0.85f, -1.8f);
    public static Vector3 carPos_Mall = new Vector3(.7f, -.7f, -1.1f);


    /// <summary>
    /// Only these template ids may be used actively; the list is returned by reference, so a caller
    /// that edits it changes it for everyone.
    /// </summary>
    private static List<int> activeUseItemIds = new List<int>() { 50004, 50008, 50012, 50013, 50014, 50015,//氮气加油和道具
                                                                 100001,100002,100003,100004,100005,100006,100100,100101,100102,
                                                                 100013,100014,100015,100016,100017,100018,
                                                                 100200,100201,100202,100203,100204,100205,100206,100207,100208,100209
};//可以使用的道具模板
    public static List<int> ActiveUseItemIds
    {
        get { return activeUseItemIds; }
    }


    /// <summary>
    /// 车在创建大厅的位置
    /// </summary>
    public const int HALL_CREATEROOM = 1;
    /// <summary>
    /// 车在查找大厅的位置
    /// </summary>
    public const int HALL_FINDROOM = 2;

    /// <summary>
    /// 服务器信息端口
    /// </summary>
    public const int SERVER_INFO_PORT = 25101;
    /// <summary>
    /// 房间人数上限
    /// </summary>
    public const int ROOM_MAXNUM = 6;
    /// <summary>
    /// Half of ROOM_MAXNUM, 6 / 2 = 3.
    /// </summary>
    public const int ROOM_MIDNUM = 3;
    /// <summary>
    /// 默认车辆索引
    /// </summary>
    public const int defaultCarIndex = 1;

    /// <summary>
    /// 默认车颜色索引
    /// </summary>
    public const int defaultCarColor = 0;
    /// <summary>
    /// 默认车颜色RGB值
    /// </summary>
    public const int defaultCarColorRGB = 0;
    /// <summary>
    /// 车辆属性数量
    /// </summary>
    public const int carAttributeNum = 3;
    /// <summary>
    /// 房间解散时间
    /// </summary>
    public const int c_MaxDismissSecond = 120;
    /// <summary>
    /// 道具数量
    /// </summary>
    public const int itemNum = 21;
    /// <summary>
    /// 基础道具数量
    /// </summary>
    public const int baseItem = 6;
    /// <summary>
    /// 头像数量
    /// </summary>
    public const int headNum = 8;
    /// <summary>
    /// 充值项数量
    /// </summary>
    public const int loadTime = 15;
    /// <summary>
    /// 新手引导标志位数量
    /// </summary>
    public const int guideFlagsNum = 32;
    /// <summary>
    /// 场景配置文件内容
    /// </summary>
    public static string SceneConfigContent= string.Empty;

    //网络重连间隔时间
    public const int c_NetReconnectTimeOut = 30;
    //网络重连最大次数
    public const int c_NetReonnectMaxTryTime = 4;

    //录像文件路径
    public static string c_PvpRecordPath = PathExtensions.Combine(AssetUrl.PackageBundleUrl, "AI");
    //录像文件份数
    public const int c_RecordFileMaxCount = 20;
    //录像文件命名方式
    public const string c_FormatRecordFile = "{0}-{1}-{2}-{3}-{4}";

    #region 默认显示头像
    /// <summary>
    /// 默认男性玩家头像
    /// </summary>
    public static int[] defaultMale = null;
    /// <summary>
    /// 默认女性玩家头像
    /// </summary>
    public static int[] defaultFemale = null;
    /// <summary>
    /// 头像图片路径
    /// Used as the default clothes of each slot (upper and lower), so each path names its part.
    /// </summary>
    public static string[] DefaultMalePicPath = new string[] { string.Empty, "male_scs_ubody", "male_scs_lbody", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    /// <summary>
    /// Indexed in parallel with DefaultMalePicPath.
    /// </summary>
    public static string[] DefaultFemalePicPath = new string[] { string.Empty, "female_scs_ubody", "female_scs_lbody", string.Empty, string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty };
    #endregion

    /// <summary>
    /// 数字图片 黄1 黄2 红 路径
    /// </summary>
    public static string[] YellowNumberSpriteName = new string[] { "diamond_yellow_0", "diamond_yellow_1", "diamond_yellow_2", "diamond_yellow_3", "diamond_yellow_4", "diamond_yellow_5", "diamond_yellow_6", "diamond_yellow_7", "diamond_yellow_8", "diamond_yellow_9" };
    public static string[] Yellow2NumberSpriteName = new string[] {
        "diamond_yellow2_0", "diamond_yellow2_1", "diamond_yellow2_2", "diamond_yellow2_3", "diamond_yellow2_4",
        "diamond_yellow2_5", "diamond_yellow2_6", "diamond_yellow2_7", "diamond_yellow2_8", "diamond_yellow2_9" };
    /// <summary>
    /// Despite the array's name, it holds the blue sprite names.
    /// </summary>
    public static string[] RedNumberSpriteName = new string[] {
        "diamond-blue-0", "diamond-blue-1", "diamond-blue-2", "diamond-blue-3", "diamond-blue-4",
        "diamond-blue-5", "diamond-blue-6", "diamond-blue-7", "diamond-blue-8", "diamond-blue-9" };

    /// <summary>
    /// 车子颜色
    /// </summary>
    public static Color GlobalLightColor = new Color32(199, 199, 199, 255);
    /// <summary>
    /// 标记服饰特效 保留关掉
    /// </summary>
    public static string DressEffectTag = "DressEffect";
}
/// <summary>
/// Each row of the config table becomes one of these, with the name and value columns mapped onto
/// the fields below.
/// </summary>
[TableFile]
public class GlobalConfigInfo : DUniqueInfo
{
    [TableColumn(Name = "name")]
    public string _name = string.Empty;
    [TableColumn(Name = "value")]
    public string _value = string.Empty;
}
