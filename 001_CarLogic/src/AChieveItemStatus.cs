/// <summary>
/// Achievement states as the server sends them. REWARD (claimed) is 4, the status counted for stars; the others follow QuestUpdateStatus.
/// </summary>
public enum AChieveItemStatus
{
    ACTIVE = 2,
    COMPLETE = 3,
    REWARD = 4
}
