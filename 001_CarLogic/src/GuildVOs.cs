/*
 * Plain data objects for guild applicants, donations, history entries, logos and members, plus two
 * comparers that give applicant and member lists a fixed order. GuildHistoryVo maps its numeric
 * Type to a GuildHistoryType layout and formats a localized line from a UIText template.
 * GuildMemberVO starts with -1 placeholders and a default outfit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公会申请者VO
/// </summary>
public class GuildApplicantVO
{
    public int player_id;
    public string player_name;
    public int player_level;
    public int player_svipGrade;
    public int player_svipLevel;
    public int last_login;
    public int champion_intergral;
    public int player_sex;
    public string avatar;
    public int qualifyRank;
	    
}

/// <summary>
/// 公会申请者的比较器 等级 id
/// </summary>
public class GuildApplCmpr : IComparer<GuildApplicantVO>
{

    /// <summary>
    /// Sorts higher player_level first, then lower player_id. For levels 30 and 20, the level-30
    /// applicant comes first. For two level-30 applicants with ids 7 and 5, id 5 comes first.
    /// </summary>
    public int Compare(GuildApplicantVO voBefor, GuildApplicantVO voAfter)
    {
        if (voAfter.player_level.CompareTo(voBefor.player_level) != 0)
        {
            return voAfter.player_level.CompareTo(voBefor.player_level);
        }

        if (voAfter.player_id.CompareTo(voBefor.player_id) != 0)
        {
            return voBefor.player_id.CompareTo(voAfter.player_id);
        }
        return 0;
    }
}

/// <summary>
/// 公会捐赠记录VO
/// </summary>
public class GuildDonationRecordVo
{
    public long time;
    public string player;
    public int moneyType;
    public int cost;
    public int points;
    public int type;
}

/// <summary>
/// 公会捐赠VO
/// </summary>
public class GuildDonationVo
{
    public int count;
    public int[] currencyType;
    public int[] currencyMount;
    public int[] points;
    public override string ToString()
    {
        string result = "Count = " + count + "\t";
        // currencyType sets the loop length, so it must be non-null, and currencyMount and points
        // must be at least as long.
        for (int i = 0, length = currencyType.Length; i < length; ++i)
        {
            result += "currencyType = " + currencyType[i] + "\t";
            result += "currencyMount = " + currencyMount[i] + "\t";
            result += "point = " + points[i] + "\t";
        }
        return result;
    }

}


/// <summary>
/// 公会历史VO
/// </summary>
public class GuildHistoryVo
{
    public int Type;

    public string NameSubject;
    public string NameAccusative;

    public int Param;
    public DateTime Time;
    public int Param2;

    public GuildHistoryType HistoryType
    {
        get
        {
            // Types 1, 2, 4 and 11 show only the subject. Types 3, 5 and 9 add a second name.
            // Types 6, 10 and 13 have their own layouts. Any other value, including 0, falls
            // through to SUBJECT_ACCUSATIVE_PARAM.
            if (Type == 1 
                || Type == 2 
                || Type == 4 
                || Type == 11)
            {
                return GuildHistoryType.SUBJECT_ONLY;
            }
            else if (Type == 3 
                || Type == 5
                || Type == 9)
            {
                return GuildHistoryType.SUBJECT_ACCUSATIVE;
            }
            else if (Type == 6)
            {
                return GuildHistoryType.SUBJECT_PARAM_LEVEL_UP;
            }
            else if (Type == 10)
            {
                return GuildHistoryType.SUBJECT_PARAM_SKILL_UP;
            }
			else if (Type == 13)
			{
				return GuildHistoryType.SUBJECT_milePostset;
			}
            return GuildHistoryType.SUBJECT_ACCUSATIVE_PARAM;
        }
    }

    protected string template
    {
        // The UIText key is built from Type, so Type 6 reads GuildHistoryItemTemplate6. Each
        // template's placeholders must match the arguments ToString passes for that layout.
        get { return Singleton<UIText>.Instance.GetTextValue("GuildHistoryItemTemplate" + Type); }
    }

    public override string ToString()
    {
        string format = "M/d/yyyy HH:mm";
        // The timestamp is written first, as month/day/year with 24-hour time, and the template
        // text follows with no separator.
        string time = Time.ToString(format);
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(time);
        switch (HistoryType)
        {
            case GuildHistoryType.SUBJECT_ONLY:
                builder.Append(string.Format(template, NameSubject));
                break;
            case GuildHistoryType.SUBJECT_ACCUSATIVE:
                builder.Append(string.Format(template, NameSubject, NameAccusative));
                break;
            case GuildHistoryType.SUBJECT_PARAM_LEVEL_UP:
                builder.Append(string.Format(template, NameSubject, Param));
                break;
            case GuildHistoryType.SUBJECT_PARAM_SKILL_UP:
	            // For skill entries, Param is treated as a skill id and looked up at level 0 in
	            // GuildConfig to get its name.
	            GuildSkillVo vo = Singleton<GuildConfig>.Instance.Get(Param, 0);
	            builder.Append(string.Format(template, NameSubject, vo.skill_name));
                break;
			case GuildHistoryType.SUBJECT_milePostset:
				builder.Append(string.Format(template, NameSubject,NameAccusative));
			    break;
            default:
                // The default branch also covers any unlisted Type and turns Param into an office
                // name through GuildDefine.GetOfficialLevel.
                builder.Append(string.Format(template, NameSubject,
                    NameAccusative, GuildDefine.GetOfficialLevel(Param)));
                break;
        }
        // A cost phrase built from Param2 is added only when Param2 is positive; zero or a
        // negative value adds nothing.
        if (Param2 > 0)
        {
            builder.Append(string.Format(UIText.Str("，消耗了{0}积分", Param2)));
        }
        return builder.ToString();
    }
}

/// <summary>
/// 公会LogoVO
/// </summary>
public class GuildLogoVO
{
    public string bgName;
    public string phName;
}

/// <summary>
/// 公会成员VO
/// </summary>
public class GuildMemberVO
{
    public int player_id;
    public string player_name;
    public int player_level;
    public int office_level;
    public int member_status;
    public int member_integral;
    public int IntegralRecently;
	public int player_winning;
    public int player_sex;
    public Texture headicon;    // 头像
    public int rankLogo;   // 段位
    public string[] clothes;
	public int season_intergral;
	public int qualifyRank;
	public int vipLevel;
	public int svipGrade;
	public int svipLevel;
	public string avatar;

    public GuildMemberVO()
    {
        // -1 marks fields not yet filled from the server; vipLevel and the svip fields start at 0
        // instead.
        player_id = -1;
        player_name = string.Empty;
        player_level = -1;
        office_level = (int)GuildOfficeLevel.OldMember;
        member_status = -1;
        member_integral = -1;
        IntegralRecently = -1;
        player_winning = -1;
        player_sex = -1;
		season_intergral = -1;
		headicon = null;
		vipLevel = 0;
		svipGrade = 0;
		svipLevel = 0;
        // The default outfit has 21 slots. Only indexes 0, 3 and 4 hold hair, body and face names;
        // the rest are null.
        clothes = new string[]
		{
	        "male_xxnz_hair_01",
	        null,
	        null,
	        "male_xxnz_body_01",
	        "male_xxnz_face_01",
	        null,
	        null,
	        null,
	        null,
	        null,
	        null,
	        null,
	        null,
	        null,
	        null,
	        null,
	        null,
	        null,
	        null,
	        null,
	        null
        };
		avatar = string.Empty;
    }

    public Color LastLoginColor()
    {
        Color light = ColorPresets.FromNum(6);
        Color dark = ColorPresets.FromNum(25);
        // A negative member_status, including the -1 default, picks preset 6; zero or above picks
        // preset 25.
        bool black = member_status < 0;
        Color goodlook = black ? light : dark;
        return goodlook;
    }
    
}

/// <summary>
/// 公会 成员的比较器 等级 id
/// </summary>
public class GuildMemCmpByOfficialLevel : IComparer<GuildMemberVO>
{
    public int Compare(GuildMemberVO voBefor, GuildMemberVO voAfter)
    {
        // Orders by ascending office_level, then higher player_level first, then ascending
        // player_id. Two members of the same office at levels 40 and 35 sort 40 before 35.
        if (voBefor.office_level.CompareTo(voAfter.office_level) != 0)
        {
            return voBefor.office_level.CompareTo(voAfter.office_level);
        }

        if (voAfter.player_level.CompareTo(voBefor.player_level) != 0)
        {
            return voAfter.player_level.CompareTo(voBefor.player_level);
        }

        if (voBefor.player_id.CompareTo(voAfter.player_id) != 0)
        {
            return voBefor.player_id.CompareTo(voAfter.player_id);
        }
        return 0;
    }
}
