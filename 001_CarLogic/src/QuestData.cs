/*
 * Plain data holders for quests: QuestData with its status and update variants, UI lookup names
 * and colours, string keys for quest attributes, and two records whose numeric fields start at -1.
 * None of these types has behaviour; Reward.AnalyzeReward reads the reward fields of QuestData.
 */
using UnityEngine;

public class QuestData
{
    public int status;
    public int id;
    public int type;
    public string name;
    public string desc;
    public int cdType;
    public int cdTime;
    public int condCount;
    public int[] condIds;
    public string[] condNames;
    public int[] progs;
    public int jump;
    public int subId;
    /// <summary>
    /// AnalyzeReward loops from 0 to rewardCount - 1 and indexes rewardIds and rewardValues with
    /// that index, so both arrays need at least rewardCount entries.
    /// </summary>
    public int rewardCount;
    /// <summary>
    /// An id above 0 with rewardCategory ShoppingMall is looked up in the mall. Any other non-zero
    /// id is looked up in the item templates. An id of 0 gives a reward named "null".
    /// </summary>
    public int[] rewardIds;
    public int[] rewardValues;
    public int[] rewardDays;
    public int[] progLens;
    public string subNames = string.Empty;
    /// <summary>
    /// types and idxs start at -1 instead of 0, so a 0 written later can be told apart from a value
    /// that was never set.
    /// </summary>
    public int types = -1;
    public int idxs = -1;
    public int finishDiam;
    public Texture icon;
    public string iconPath;
    public int beginTime;               // 活动开始时间
    public int endTime;                 // 活动结束时间
    public int serverTime;              // 服务器时间
    public RewardCategory rewardCategory;   // 活动的奖励类型
    public int rwdEndTimes;             // 领取奖励的结束时间
}

public class QuestStatus
{
    public int id;
    public int statue;
    public int condCount;
    public int[] condIds;
    public int[] progs;
}

public class UpdateActivityData
{
    public int id;
    public int type;
    public int states;
    public int progs;
    public int jump;
    public int subId;
}

public class QuestUIConfig
{
    /// <summary>
    /// These constants are compile-time strings, and most begin with '#'. DoneTipLabel, the bar and
    /// award names and the quest-name prefixes do not.
    /// </summary>
    public const string DesLab = "#QuestDestLabel";
    public const string rewardBtn = "#RewardButton";
    public const string switchBtn = "#SwitchButton";
    public const string NameLab = "#QuestNameLabel";
    public const string QuestCheckbox = "#QuestCheckbox";
    public const string ItemIconBtn = "#ItemIconButton";
    public const string flagSprite = "#flagSprite";
    public const string itemCm = "#itemCheckmark";
    public const string bgCm = "#BackgroudSprite";
    public const string itemTex = "#ItemIconTexture";
    public const string itemNum = "#ItemNumLabel";
    public const string rewardLabel = "#RewardLabel";
    public const string switchLabel = "#SwitchLabel";
    public const string awardStateName = "#AwardState";
    public const string mainSprite = "#mainSprite";
    public const string subSprite = "#subSprite";
    public const string dailySprite = "#dailySprite";
    public const string primarySprite = "#primarySprite";
    public const string mainCheckbox = "#MainCheckbox";
    public const string subCheckbox = "#SubCheckbox";
    public const string primaryCheckbox = "#PrimaryCheckbox";
    public const string guildCheckbox = "#GuildCheckbox";
    public const string contextLabel = "#ContextLabel";
    public const string rewardTitleLabel = "#RewardTitleLabel";
    public const string itemBtnBG = "#itemBtnBackground";
    public const string GuildSprite = "#GuildCheckmark";
    public const string MainSprite = "#MainCheckmark";
    public const string DoneTipLabel = "DoneTipLabel";
    public const string frameFlash = "#frameFlash";
    public const string guildRedSprite = "#GuildRedSprite";
    public const string mainRedSprite = "#MainRedSprite";
    public const string primaryRedSprite = "#PrimaryRedSprite";
    public const string subRedSprite = "#SubRedSprite";
    public const string curSprite = "blueBar";
    public const string receSprite = "greenBar";
    public const string complete = "award";
    public const string primaryName = "PrimaryQuest-";
    public const string subName = "subQuest-";
    public const string mianName = "mainQuest-";
    public const string dailyName = "dailyQuest-";
    /// <summary>
    /// The order constants are the digit strings "0" to "3", not integers.
    /// </summary>
    public const string orderZero = "0";
    public const string orderFst = "1";
    public const string orderSed = "2";
    public const string orderThr = "3";
    public const int itemCell = 4;
    /// <summary>
    /// The colours are instance fields, not constants or statics, so code reaches them through a
    /// QuestUIConfig object, and each object has its own copies.
    /// </summary>
    public Color greenColor = new Color(0.01f, 0.145f, 0.196f);
    public Color blueColor = new Color(0f, 0.28f, 0.52f);
    public Color GreyColor = new Color(0.67f, 0.74f, 0.8f);
    public Color whiteColor = new Color(1f, 1f, 1f);
    public Color halfTransparent = new Color(1f, 1f, 1f, 0.5f);
    public Color normalColor = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// Unity's Color constructor does not clamp its arguments, so an alpha of 2 is stored as given.
    /// </summary>
    public Color rateColor = new Color(1f, 1f, 1f, 2f);
    public Color forGreenColor = new Color(0.611f, 1f, 0f, 1f);
    public Color halfGreenColor = new Color(0.611f, 1f, 0f, 0.5f);
    public Color BackGroundColor = new Color(0.54f, 0.64f, 0.83f);
}

public class QuestAttribute
{
    /// <summary>
    /// The text of each key is the same as the name of its constant.
    /// </summary>
    public const string id = "id";
    public const string questId = "questId";
    public const string templateId = "templateId";
    public const string isSelectable = "isSelectable";
    public const string count = "count";
    public const string validDate = "validDate";
}

public class QuestDesAttribute
{
    public const string questId = "questId";
    public const string mainQuestType = "mainQuestType";
    public const string subQuestType = "subQuestType";
    public const string title = "title";
    public const string description = "description";
    public const string preQuestId = "preQuestId";
    public const string needLevel = "needLevel";
    public const string startTime = "startTime";
    public const string endTime = "endTime";
    public const string jmpType = "jmpType";
    public const string isShowMsgBox = "isShowMsgBox";
    public const string msgBoxText = "msgBoxText";
    public const string immCompleteCost = "immCompleteCost";
}

public class QuestDataBase
{
    /// <summary>
    /// The id, questId, count and validDate fields start at -1, while templateId and isSeletable
    /// keep the type defaults 0 and false.
    /// </summary>
    public int templateId;
    public bool isSeletable;
    public int id = -1;
    public int questId = -1;
    public int count = -1;
    public int validDate = -1;
}

public class QuestDesData
{
    /// <summary>
    /// isShowMsgBox and immCompleteCost default to false and 0, the other numbers default to -1,
    /// and the strings default to empty instead of null.
    /// </summary>
    public bool isShowMsgBox;
    public int immCompleteCost;
    public int questId = -1;
    public int mainQuestType = -1;
    public int subQuestType = -1;
    public string title = string.Empty;
    public string description = string.Empty;
    public int preQuestId = -1;
    public int needLevel = -1;
    public int startTime = -1;
    public int endTime = -1;
    public int jmpType = -1;
    public string msgBoxText = string.Empty;
}
