/// <summary>
/// Socket events from CONNECT_SUCCESS 0 to ON_READ 3.
/// </summary>
public enum SocketEvent
{
    CONNECT_SUCCESS,
    ON_DISCONNECT,
    CONNECT_ERROR,
    ON_READ,
}
