/*
 * Guild constants: card template ids, history entry formats, mileage string and week choices, and
 * guild panel sub-ids.
 */
using UnityEngine;

public enum GuildCard
{
    GuildCreateCuildCardTemId = 50007,
    GuildChangeCuildNameCardTemId = 50006,
}

public enum GuildHistoryType
{
    /// <summary>
    /// History entry kinds are fixed explicitly from 0 to 5, so reordering them keeps their values.
    /// </summary>
    SUBJECT_ONLY = 0,
    SUBJECT_ACCUSATIVE = 1,
    SUBJECT_PARAM_LEVEL_UP = 2,
    SUBJECT_PARAM_SKILL_UP = 3,
    SUBJECT_ACCUSATIVE_PARAM = 4,
    SUBJECT_milePostset = 5,
}

internal enum GuildMileageConditionsStringType
{
    Guild,
    Season,
}

internal enum GuildMileageWeekType
{
    NextWeek,
    ThisWeek,
}

public enum GuildSubId
{
    RANKING = 0,
    INFO = 1,
    GROWTH = 2,
    SHOP = 3,
    MILEAGE = 4,
}
