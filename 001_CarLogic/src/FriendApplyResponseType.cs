/// <summary>
/// Friend request outcomes: 1 is success, 0 is failure, and negative values name specific refusals.
/// </summary>
public enum FriendApplyResponseType
{
    Success = 1,
    Fail = 0,
    FriendNumLimit = -1,
    IsFriend = -2,
    IdError = -3,
    HasApply = -4,
}
