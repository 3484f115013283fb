/*
 * Abstract base for a chat message view on a Unity component. Subclasses supply Size and
 * AnchorSide. Spawn runs Init, which marks the view as inited, and Release destroys its game
 * object. GetTotalSize defaults to Vector2.one and RefreshData defaults to no action.
 */
using UnityEngine;

public abstract class UIChatMsg : MonoBehaviour
{
    public enum MsgAnchorSide
    {
        LEFT_SIDE = 0,
        RIGHT_SIDE = 1
    }

    public enum MsgRefreshType
    {
        TYPE_NAME = 0,
        PLAYER_INFO
    }

    protected ChannelMsgDefine _msgDefine;
    protected Vector2 _limitSize;
    protected bool _isInited;
    public abstract Vector2 Size
    {
        get;
    }

    public abstract MsgAnchorSide AnchorSide
    {
        get;
    }

    public virtual ChannelMsgDefine MsgDefine
    {
        get { return _msgDefine; }
        set { _msgDefine = value; }
    }

    public virtual Vector2 LimitSize
    {
        get { return _limitSize; }
        set { _limitSize = value; }
    }
    public bool IsInited
    {
        get { return _isInited; }
    }

    /// <summary>
    /// IsInited becomes true only through this base method.
    /// </summary>
    public virtual void Init()
    {
        _isInited = true;
    }
    public virtual void Release()
    {
        Destroy(this.gameObject);
    }
    public virtual void Spawn()
    {
        Init();
    }
    public virtual void Despawn()
    {

    }

    public virtual Vector2 GetTotalSize()
    {
        return Vector2.one;
    }

    public virtual void RefreshData(MsgRefreshType type) { }
}
