public enum Chat_FrequencyState
{
    /// <summary>
    /// none is 0, Calm is 1 and Hot is 2.
    /// </summary>
    none = 0,
    Calm,       //惬意
    Hot,      //活跃
}
