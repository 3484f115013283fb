using UnityEngine;
/// <summary>
/// 选手职位
/// </summary>
public enum TeamJob
{
    /// <summary>
    /// Leader 0 is the default job; Member is 1.
    /// </summary>
    Leader, //队长
    Member,//队员
}
