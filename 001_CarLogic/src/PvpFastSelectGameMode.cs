using UnityEngine;

/// <summary>
/// Quick entry: picks speed or item mode and joins any room of the channel.
/// </summary>
public class PvpFastSelectGameMode : MonoBehaviour
{
    private RoomChannel _roomChannel;

    public void Show(RoomChannel roomChannel)
    {
        _roomChannel = roomChannel;
        gameObject.SetActive(true);
    }

    public void OnBtnSpeed()
    {
        QuickEnter(GameMode.Speed);
    }

    public void OnBtnItem()
    {
        QuickEnter(GameMode.Item);
    }

    public void OnBtnClose()
    {
        gameObject.SetActive(false);
    }

    private void QuickEnter(GameMode gameMode)
    {
        RoomHallSend.QuickEnterRoom((int)gameMode, (int)RoomMode.Single, _roomChannel);
        gameObject.SetActive(false);
    }
}
