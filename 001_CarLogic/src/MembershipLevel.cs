/// <summary>
/// Membership card ids, plus MembershipLevel tiers None 0, Membership 1 and AdvancedMembership 2.
/// </summary>
public enum ID_MEMBERSHIP_CARD
{
    None = 0,
    ExperienceMembershipCard = 100, //体验会员卡
    MembershipCard = 101,          //会员卡
    AdvancedMembershipCard = 200,  //年会员卡
}
public enum MembershipLevel
{
    None = 0,
    Membership = 1,         //会员
    AdvancedMembership = 2, //尊贵会员
}
