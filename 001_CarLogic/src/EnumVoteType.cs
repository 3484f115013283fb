/// <summary>
/// Jump types of adverts and activities, as UtilsEx.GlobalJumpOrBuy reads them; 3 buys the item whose id is given.
/// </summary>
public enum EnumVoteType
{
    VOTE_BUY = 3
}
