/// <summary>
/// Main protocol numbers of the network nodes (ActivitiesSend sends on 86).
/// </summary>
public enum NodeType
{
    NT_ACTIVITY = Protocol.MAIN_ACTIVITY
}
