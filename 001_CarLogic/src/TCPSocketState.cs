public enum TCPSocketState
{
    /// <summary>
    /// Disconnected 0 is the default, so a fresh state reads as offline.
    /// </summary>
    Disconnected = 0,	//掉线
    Connecting = 1,		//连接中
    Connected  = 2		//已连接
}
