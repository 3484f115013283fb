/*
 * Base class for the transport sockets. Subclasses supply connecting, sending and the clock hooks,
 * and raise the protected delegates, while this class keeps listener registration typed. Each
 * addListener/removeListener overload accepts only the events whose delegate shape matches it:
 * plain Action for connect success and disconnect, Action<string> for connect errors, and
 * Action<byte[]> for reads. Any other pairing throws ArgumentException, and null handlers are
 * ignored.
 */
using System;

using UnityEngine;

public abstract class AbsSocket
{
    public static int TimeDelay = 0;

    public abstract bool IsConnected { get; }

	public abstract void Connect(string adr, int port);
    public abstract void Disconnect();
    public abstract void Send(byte[] data);
    /// <summary>
    /// Only subclasses that override this support it; calling the base version always throws
    /// NotSupportedException.
    /// </summary>
    public virtual void SendUnsave(byte[] data)
    {
        throw new NotSupportedException();
    }
    public abstract void InitStartTime();
    public abstract void UpdateTime();
    protected Action onConnectSuccess;
    protected Action onDisconnect;
    protected Action<string> onError;
    protected Action<byte[]> onRead;
    /// <summary>
    /// Adding the same handler twice makes it run twice per event, and removeListener removes one
    /// copy.
    /// </summary>
    public void addListener(Action a, SocketEvent e)
    {
        switch (e)
        {
            case SocketEvent.CONNECT_SUCCESS: if (a != null) onConnectSuccess += a; break;
            case SocketEvent.ON_DISCONNECT: if (a != null) onDisconnect += a; break;
            default: throw new ArgumentException("delegate type error.");
        }
    }

    public void removeListener(Action a, SocketEvent e)
    {
        switch (e)
        {
            case SocketEvent.CONNECT_SUCCESS: if (a != null) onConnectSuccess -= a; break;
            case SocketEvent.ON_DISCONNECT: if (a != null) onDisconnect -= a; break;
            default: throw new ArgumentException("delegate type error.");
        }
    }
	
	public void addListener(Action<string> a, SocketEvent e)
    {
        switch (e)
        {
            case SocketEvent.CONNECT_ERROR: if (a != null) onError += a; break;
            default: throw new ArgumentException("delegate type error.");
        }
    }

    public void removeListener(Action<string> a, SocketEvent e)
    {
        switch (e)
        {
            case SocketEvent.CONNECT_ERROR: if (a != null) onError -= a; break;
            default: throw new ArgumentException("delegate type error.");
        }
    }
	
	public void addListener(Action<byte[]> a, SocketEvent e)
    {
        switch (e)
        {
            case SocketEvent.ON_READ: if (a != null) onRead += a; break;
            default: throw new ArgumentException("delegate type error.");
        }
    }

    public void removeListener(Action<byte[]> a, SocketEvent e)
    {
        switch (e)
        {
            case SocketEvent.ON_READ: if (a != null) onRead -= a; break;
            default: throw new ArgumentException("delegate type error.");
        }
    }

}
