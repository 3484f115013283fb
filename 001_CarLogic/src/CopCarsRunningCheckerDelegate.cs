/// <summary>
/// 警车状态
/// </summary>
public delegate bool CopCarsRunningCheckerDelegate(); 
