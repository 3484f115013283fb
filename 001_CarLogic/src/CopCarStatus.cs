/// <summary>
/// 警车状态
/// </summary>
public enum CopCarStatus
{
    /// <summary>
    /// Locate is 0, so a new status defaults to Locate.
    /// </summary>
    Locate,
    Running,
    Stop,
    Destroy
}
