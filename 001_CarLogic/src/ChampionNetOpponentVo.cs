/*
 * Holds client-side data for championship races. One class keeps an opponent's player data, race
 * number and result code. The other keeps a record entry whose display text is built from a
 * timestamp, a record type and a parameter. The record caches its time text and item template once
 * it has read them. Setting param drops the cached item so that it is looked up again.
 */
using CarRaceGlobal;

    /// <summary>
    /// 冠军赛卡官网络VO
    /// </summary>
    public class ChampionNetOpponentVo
    {
        /// <summary>
        /// 对手信息
        /// </summary>
        public PlayerData playerData = new PlayerData();

        /// <summary>
        /// 本场比赛序号
        /// </summary>
        public int raceIndex = -1;

        /// <summary>
        /// 比赛结果 
        /// 0:胜;1:平局;2:输;3:逃跑输
        /// </summary>
        private int _winFlag = -1;
        /// <summary>
        /// -1 means not raced yet. It is the value that HasFighted tests against.
        /// </summary>
        public int winFlag
        {
            get { return _winFlag; }
            set { _winFlag = value; }
        }

        /// <summary>
        /// 是否自己
        /// </summary>
        public bool IsSelf { get { return playerData.PlayerId == PlayerData.Data.PlayerId; } }

        /// <summary>
        /// 是否获胜
        /// </summary>
        public bool IsWin { get { return winFlag == 0 || winFlag == 1; } }
        /// <summary>
        /// A loss (2) and a loss by fleeing (3) both count as losing.
        /// </summary>
        public bool IsLose { get { return winFlag == 2 || winFlag == 3; } }
        /// <summary>
        /// Any code set after the race, 0 to 3, marks the race as fought.
        /// </summary>
        public bool HasFighted { get { return winFlag != -1; } }

        /// <summary>
        /// 晋级名次 小于等于这个名次则胜利
        /// </summary>
        public int minRank = -1;
    }

/// <summary>
/// 冠军赛 记录
/// </summary>
public class ChampionNetRecordVo
{
    /// <summary>
    /// 时间戳
    /// </summary>
    public int timestamp;

    /// <summary>
    /// 时间文本
    /// </summary>
    private string _Times;
    public string Times
    {
        get 
        {
            // The text is formatted only once. A later change to timestamp does not refresh it.
            if (string.IsNullOrEmpty(_Times))
            {
                _Times = Utils.GetLocalUtcString(timestamp, "{0}.{1:D2}.{2:D2} ({3:D2}:{4:D2})");
            }
            return _Times;
        }
    }

    /// <summary>
    /// 记录类型 0无 1拿名次 2开奖励箱
    /// </summary>
    public int type;

    /// <summary>
    /// 展示文本内容
    /// </summary>
    public string Text
    {
        get
        {
            string name = string.Empty;
            // Type 2 shows the item name looked up from param. Every other type treats param as a
            // rank, so param 3 gives "第3名".
            if (type == 2)
            {
                name = ItemVo.m_itemName;
            }
            else
            {
                name = string.Format("第{0}名", param);
            }
            ChampionRaceCfgVo raceCfg = ChampionShipData.GetRaceCfg(raceIndex);
            return string.Format("[#8]{0} 您在{1}中获得[-][#10]{2}[-]", Times, raceCfg.raceName, name);
        }
    }

    /// <summary>
    /// 赛季ID
    /// </summary>
    public int raceIndex;

    /// <summary>
    /// 参数
    /// </summary>
    private int _param;
    public int param
    {
        get { return _param; }
        // Clearing the cached item makes ItemVo resolve the template for the new id.
        set 
        {
            _param = value;
            _ItemVo = null;
        }
    }

    /// <summary>
    /// 道具信息
    /// </summary>
    private ItemTemplateInfo _ItemVo;
    public ItemTemplateInfo ItemVo 
    { 
        get 
        {
            // If the lookup returns null, nothing is cached and the next read looks it up again.
            if (_ItemVo == null)
            {
                _ItemVo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(param);
            }
            return _ItemVo;
        } 
    }
}
