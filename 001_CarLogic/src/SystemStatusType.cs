// Status types of the unread-state request (main 62): 7 is the grab parking state (see AccountReceive).
public static class SystemStatusType
{
    public const int SystemStatus_GarageDynamicRead = 7;
}
