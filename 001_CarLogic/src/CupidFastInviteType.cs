/// <summary>
/// 情侣赛模式 (modeType): 0 is the old mode, as UIRaceModelScene reads it; the others are numbered
/// in the order they appear.
/// </summary>
public enum CupidFastInviteType
{
    DEFAULT = 0,
    GLIMPSE = 1,
    HEART_MEET = 2,
}
