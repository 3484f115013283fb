/*
 * Contract for processing network packets one at a time and clearing actions.
 */
using UnityEngine;

public interface IModuleReceive
{
    bool Process(NetModule.NetPacket pack);

    void ClearAllAction();
}
