namespace CarRaceGlobal
{
    /// <summary>
    /// Result codes of server replies; 0 is success, as the garage replies are checked.
    /// </summary>
    public enum ResultCode
    {
        Success = 0,
    }
}
