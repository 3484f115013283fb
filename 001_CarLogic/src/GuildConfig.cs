using System.Collections.Generic;

/// <summary>
/// Guild skill table (guild_skill.bytes) by skill id and level.
/// </summary>
public class GuildConfig : Singleton<GuildConfig>, IInit
{
    private List<GuildSkillVo> _skills = new List<GuildSkillVo>();

    public void Init()
    {
        _skills = TableReader.GetInfos<GuildSkillVo>(null);
    }

    /// <summary>
    /// Null when the skill has no such level.
    /// </summary>
    public GuildSkillVo Get(int skillId, int level = 0)
    {
        return _skills.Find(vo => vo.skill_id == skillId && vo.skill_level == level);
    }

    /// <summary>
    /// Each skill id once, in table order.
    /// </summary>
    public List<int> GetSkillIds()
    {
        List<int> ids = new List<int>();
        foreach (GuildSkillVo vo in _skills)
        {
            if (!ids.Contains(vo.skill_id))
            {
                ids.Add(vo.skill_id);
            }
        }
        return ids;
    }
}
