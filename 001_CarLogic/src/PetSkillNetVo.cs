/// <summary>
/// Client-side state of one pet skill; level is capped at the configured maximum.
/// </summary>
public class PetSkillNetVo
{
    int _skillId = -1;
    int _skillLevel;

    PetSkillCfgVo _CfgVo;

    public PetSkillNetVo()
    { }
    public PetSkillNetVo(int id, int lvl)
    {
        // Id is assigned before level because the cap looks up the max level by skillId.
        skillId = id;
        skillLevel = lvl;
    }
    public int skillId
    {
        get
        {
            return _skillId;
        }
        set
        {
            // Changing the id drops the cached config so it is read again.
            _skillId = value;
            _CfgVo = null;
        }
    }
    public int skillLevel
    {
        get
        {
            return _skillLevel;
        }
        set
        {
            _skillLevel = value;
            _CfgVo = null;
            int maxLevel = skillMaxLevel;
            if (_skillLevel > maxLevel)
            {
                _skillLevel = maxLevel;
            }
        }
    }
    public int skillMaxLevel
    {
        get
        {
            int maxLevel = PetData.GetSkillMaxLevel(skillId);
            return maxLevel;
        }
    }


    /// <summary>
    /// 技能类型
    /// </summary>
    public int skill_type
    {
        get
        {
            return CfgVo.skill_type;
        }
    }
    /// <summary>
    /// 技能图标
    /// {{类型，资源路径名称}{,}}。其中类型1为道具，2是技能，3为img文件夹
    /// </summary>
    public string skill_icon
    {
        get
        {
            return CfgVo.skill_icon;
        }
    }

    #region #把技能数据也定义在这里吧
    /// <summary>
    /// 应用于的系统范围
    /// {{系统编号，系统类型}{,}}
    /// </summary>
    public string system_scope
    {
        get
        {
            return CfgVo.system_scope;
        }
    }

    /// <summary>
    /// 触发的概率万分比
    /// </summary>
    public int pro
    {
        get
        {
            return CfgVo.pro;
        }
    }
    /// <summary>
    /// 公式的值
    /// </summary>
    public int value
    {
        get
        {
            return CfgVo.value;
        }
    }
    public string skillName
    {
        get
        {
            return CfgVo.skillName;
        }
    }
    /// <summary>
    /// 技能描述
    /// </summary>
    public string des
    {
        get
        {
            return CfgVo.description;
        }
    }
    //宠物上会用到
    public bool IsLocked
    {
        get
        {
            // Level zero or below marks a skill the pet has not unlocked yet.
            return skillLevel <= 0;
        }
    }
    public PetSkillCfgVo CfgVo
    {
        get
        {
            // The cache is filled on first use and cleared when level or id changes, so the
            // matching config row is read again.
            if (_CfgVo != null)
                return _CfgVo;
            int id = skillId;
            int level = skillLevel;
            // Locked skills read the level 1 row so their details can still be shown.
            if (level <= 0)
                level = 1;
            // Skill rows are keyed by "id,level", e.g. skill 12 at level 3 gives "12,3".
            string petSkillId = string.Format("{0},{1}", id, level);
            _CfgVo = TableReader.GetInfo<PetSkillCfgVo>(petSkillId);
            if (_CfgVo == null)
            {
                MsgBox.ShowDebug("找不到id = " + id + "对应的宠物技能信息");
            }
            return _CfgVo;
        }
    }
    #endregion
}
