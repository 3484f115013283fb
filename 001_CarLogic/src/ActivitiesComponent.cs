/*
 * Three plain data holders for an activities screen: ActivitiesComName keeps the lookup names of
 * its UI nodes and sprites, ActivitiesComponent keeps the widget references those names resolve
 * to, and ActivitiesConfig keeps layout constants, the quest list, generated resources and colors.
 * None has methods, so anything that fills or reads them works on the public fields directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivitiesComName
{
    public string ExitButton = "#ActivitiesExitButton";
    public string BlockTexture = "#BlackTexture";
    public string SwitchButton = "#ActivitiesSwitchButton";
    public string DescriptionLabel = "#DescriptionLabel";
    public string Content = "QuestContent";
    public string ItemList = "ItemList";
    public string ActivitiesItems = "#1ActivitesItems";
    public string ActivityItemAward = "ActivityItemAward(Clone)";
    public string ActicityItem = "ActicityItem(Clone)";
    public string QuestCheckbox = "#QuestCheckbox";
    public string ListPanel = "QuestListPanel";
    public string QuestNameLabel = "#QuestNameLabel";
    public string ActivityIcon = "#activityIconTexture";
    public string ActivityType = "#QuestType";
    public string ActivityStatue = "#StateSprite"; //活动状态
    /// <summary>
    /// Valid indexes are 0 to 2 here and 0 to 1 for completeStatue below.
    /// </summary>
    public string[] spriteStatue = new string[] { "activitiesStatue-0","activitiesStatue-1","task-icon-green" }; 
    public string[] completeStatue = new string[] { "award", "award-1" }; //活动
    public string ActivityComplete = "#AwardState"; //活动奖励表示
    public string RewardIconTex = "#RewardIconTexture";
    /// <summary>
    /// A string.Format template: formatting it with 3 gives "diamond-yellow-3".
    /// </summary>
    public string numFontName = "diamond-yellow-{0}";//数字图片
    /// <summary>
    /// Created with ten null slots; nothing here fills them.
    /// </summary>
    public string[] numFonts = new string[10];
    public string numSpriteName = "#NumSprite-{0}";//数字描述的图片：小数点、/、空格
    public string[] numSprites = new string[6];
    public string SymbolSprite = "#SymbolSprite";
    public string NumCenter = "NumCenter"; //数字整体的父物体
    public string RewardButton = "#ActivitesRewardButton";

    public string Checkmark = "Checkmark";
}

public class ActivitiesComponent
{
    public DynamicTable table;
    public UIImageButton ExitButton;
    public UIImageButtonEx SwitchButton;
    public UIImageButtonEx RewardButton;
    public UITexture BlockTexture;
    public UILabel DescriptionLabel;
    public Transform Content;
    public Transform ItemList;
    public Transform ActivitiesItems;  //活动总奖励
    public GameObject[] ActivitiesReward; //总奖励实体
}

public class ActivitiesConfig
{
    public const float LeanFactor = 0f;
    public const int ColCount = 1;  // col count
    public int ItemCount;
    public bool IsLoad;
    public int ListCount; //list count
    public List<Quest> questList;
    public const int ActivitiesRewardCount = 10; //最多10个大礼包
    /// <summary>
    /// Static and not readonly, so one value is shared by every ActivitiesConfig and a write
    /// through any of them changes it for all.
    /// </summary>
    public static Vector3 zOffset = new Vector3(0f, 0f, -70f);
    //生成的资源
    public BaseGenerate DynamicItem;//产生dynamictable
    public BaseGenerate cameraBG;//背景
    public BaseGenerate ItemAwardBG;//奖励
    /// <summary>
    /// Both lists start empty rather than null, so adding to them needs no check.
    /// </summary>
    public List<UIHandler> handlerList = new List<UIHandler>();
    public List<GameObject> goList = new List<GameObject>();

    /// <summary>
    /// Color channels run 0 to 1 and alpha defaults to 1; 0.78 here is about 199 of 255.
    /// </summary>
    public Color greenColor = new Color(0f, 0.78f, 0.81f); //已领取绿色
    public Color whiteColor = new Color(1f, 1f, 1f); //描述内容白色
    public Color yellowColor = new Color(1f, 0.79f, 0.09f); //数字的黄色
    public Color brownColor = new Color(0.24f, 0.04f, 0f); //棕色

    public UIHandler handler; //主界面的
    public UIHandler[] ActivitiesRewadHandler; //活动奖励礼包
    public Quest tempQuest; //临时存储
    public int currentIndex;
}
