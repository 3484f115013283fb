/// <summary>
/// 丘比特赛场景类型
/// </summary>
enum CupidSceneType
{
    /// <summary>
    /// This enum has no access modifier, so it is internal.
    /// </summary>
    None = 0,
    One = 1,
    Two = 2
}
