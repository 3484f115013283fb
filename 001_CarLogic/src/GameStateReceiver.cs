/*
 * On main type 7, sub type 2, turns log writing on when "open" is true and otherwise calls
 * DisableOnRelease. Every other packet is ignored, and Process returns true in all cases.
 */
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using CarRaceGlobal;


public class GameStateReceiver : IModuleReceive
{
    public bool Process(NetModule.NetPacket pack)
    {
        int main_type = pack.protocolMain;
        int sub_type = pack.protocolSub;

        if (main_type == 7 && sub_type == 2)
        {
            bool open = pack.GetField<bool>("open");

            if (open)
                LoggerWritter.Enable();
            else
                LoggerWritter.DisableOnRelease();
        }


        return true;
    }

    #region IModuleReceive Members

    public void ClearAllAction() { }

    #endregion
}
