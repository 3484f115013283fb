/*
 * Wraps NetManager.GateWay.Request so that response and timeout handlers are skipped once this
 * component is destroyed. They are also skipped while its GameObject is inactive, when inactive
 * state is being ignored.
 */
using NetModule;
using System;
using UnityEngine;

public class UINetBind : MonoBehaviour
{
    /// <summary>是否忽略隐藏状态下的请求</summary>
    public bool IgnoreDeactive = true;
    
    /// <summary>请求网络数据 发送主协议 发送子协议 接收子协议 收到数据回调 超时回调</summary>
    public void Request(NetPacket pack, int sendMain, int sendSub, int receiveSub, 
                        Func<NetPacket, bool> callback, Action timeoutCallback = null, bool ignoreDeactive = true)
    {
        // The component flag overrides the argument in one direction only: IgnoreDeactive false
        // forces ignoreDeactive false, while IgnoreDeactive true leaves the caller's choice.
        if (!IgnoreDeactive)
        {
            ignoreDeactive = false;
        }

        NetManager.GateWay.Request(pack, sendMain, sendSub, receiveSub, 
            (packet) => 
            {
                // this == null relies on Unity's destroyed-object check. A skipped response
                // returns true without calling callback, for example when both flags are true and
                // the object was deactivated before the packet arrived.
                if (this == null || (ignoreDeactive && !gameObject.activeSelf))
                {
                    return true;
                }

                return callback(packet);
            }, 
            () => 
            {
                if (this == null || (ignoreDeactive && !gameObject.activeSelf))
                {
                    return;
                }
                if (timeoutCallback != null)
                    timeoutCallback();
            });
    }
}
