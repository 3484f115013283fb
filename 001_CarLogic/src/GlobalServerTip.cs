/*
 * Handles server packets of main protocol 99, showing sub-protocol 2 messages as a toast or a
 * message box. Also defines AcatarData, the use-counted avatar entry cached by CommonDialog.
 */
#region
using System;
using CarRaceGlobal;
using ICSharpCode.SharpZipLib.Zip;
using NetModule;
using UnityEngine;

#endregion

public class GlobalServerTip : IModuleReceive
{
    #region IModuleReceive implementation

    public bool Process(NetPacket pack)
    {
        int main = pack.protocolMain;
        int sub = pack.protocolSub;
        // Every main-99 packet is reported as handled, including sub-protocols other than 2, which
        // do nothing.
        if (main == 99)
        {
            if (sub == 2)
            {
                this.MakeText(pack.GetField("msg").ToString(), (int) pack.GetField("decompose"));
            }

            return true;
        }

        return false;
    }

    public void ClearAllAction()
    {
    }

    #endregion

    public void MakeText(string Msg, int isDecompose)
    {
        // A value of 1 shows a two-second toast with the correct mark. Any other value opens a box
        // with only an OK button and no callback.
        if (isDecompose == 1)
        {
            Toast.MakeText(Msg, 2f, ToastMark.correct);
        }
        else
        {
            MsgBox.Show(Msg, MsgBoxType.OK_ONLY, (Action<MsgBoxEvent>) null);
        }
    }
}

public class AcatarData
{
    public AcatarData(Texture2D acatar)
    {
        this.Acatar = acatar;
        // Starts at 1 because the entry is created for the first AddAvatar of its name.
        this.UseNumber = 1;
    }

    public Texture2D Acatar;
    public int UseNumber;

    /// <summary>
    /// When no uses remain, drops the texture and returns true so ClearAvatar removes the entry.
    /// </summary>
    public bool Clear()
    {
        if (this.UseNumber <= 0)
        {
            this.Acatar = null;
            return true;
        }
        return false;
    }
}
