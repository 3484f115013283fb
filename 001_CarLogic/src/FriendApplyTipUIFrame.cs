/*
 * Shows a friend-request tip built from a prefab path, with the requester's name and a single
 * accept button. SetWeight fetches its widgets from the handler and UpdateUI fills them with the
 * name and localized texts. A click on the frame's button either sends a friend confirmation or
 * shows an already-friend toast, then hides and releases the frame. Releasing frees the frame's
 * slot in TipUIFrameManager.UIMark. If the player never clicked, it also tells FriendManager that
 * an application is still pending.
 */
using UnityEngine;
using System;
using System.Linq;

public class FriendApplyTipUIFrame : TipUIFrame
{
    public UILabel TipNameLabel;
    private UISprite TipBlackSp;
    private UILabel TipButtonLabel;

    private const string friendPath = "Custom-PublicAtlas-FriendApplyFramePrefab";
    /// <summary>
    /// Set by the button click before OnRelease runs, so an answered request does not raise the
    /// pending-application notice.
    /// </summary>
    private bool hasResponse = false;

    private int playerId = -1;
    private string playerName = string.Empty;

    public FriendApplyTipUIFrame(int playerId, string playerName)
    {
        path = friendPath;
        this.playerId = playerId;
        this.playerName = playerName;
    }

    public override TipFrameCategory Category
    {
        get { return TipFrameCategory.FriendApplyUI; }
    }

    public override void OnMessage(UIMessage msg)
    {
        switch (msg.Type)
        {
            case FunctionType.BUTTON_CLICK:
                // Only the frame's own button counts; clicks from any other script fall through
                // without effect.
                if (msg.Script.name.Equals(buttonName))
                {
                    // 加好友
                    if (!FriendManager.GetInstance().checkIsFriend(playerId))
                    {
                        FriendUtily.Instance.ConfirmAddFriend(playerId);
                    }
                    else
                    {
                        // 已经是好友
                        Toast.MakeKeyText("Friend_IsFriend");
                    }
                    // Order matters: hasResponse must be true before OnRelease runs, because
                    // OnRelease otherwise treats the close as unanswered.
                    this.DisplayFrame(false);
                    hasResponse = true;
                    OnRelease();
                }
                break;
        }
    }

    public void DisplayFrame(bool enable)
    {
        if (TipNameLabel != null) TipNameLabel.enabled = enable;
        if (TipBlackSp != null) TipBlackSp.enabled = enable;
        if (TipContextLabel != null) TipContextLabel.enabled = enable;
        if (TipButton != null) TipButton.gameObject.SetActive(enable);
        // moveNode is only switched off here; passing true never reactivates it.
        if (moveNode != null && !enable)
        {
            moveNode.SetActive(enable);
        }
    }

    public override void SetWeight()
    {
        // Without a handler there are no widgets to look up, so the base setup is skipped as well.
        if (handler == null)
            return;
        base.SetWeight();

        // Each lookup runs only while its field is still null, so repeated calls keep the widgets
        // already found.
        if (TipNameLabel == null)
            TipNameLabel = handler.GetWidgetByName<UILabel>("TipNameLabel");
        if (TipBlackSp == null)
            TipBlackSp = handler.GetWidgetByName<UISprite>("TipBackSprite");
        if (TipButtonLabel == null)
            TipButtonLabel = handler.GetWidgetByName<UILabel>("TipButtonLabel");
    }

    public override void UpdateUI()
    {
        if (TipNameLabel != null)
        {
            TipNameLabel.text = playerName;
        }
        if (TipButtonLabel != null)
        {
            TipButtonLabel.text = Singleton<UIText>.Instance.GetTextValue("Friend_Accept");
        }
        if (TipContextLabel != null)
        {
            TipContextLabel.text = Singleton<UIText>.Instance.GetTextValue("Friend_ApplyAddYouToBeFriend");
        }
    }

    public override void OnRelease()
    {
        // An index of -1 means no slot is held; in that case neither the slot nor the pending
        // notice is touched.
        if (index != -1)
        {
            // free index
            if (Singleton<TipUIFrameManager>.Instance != null)
            {
                // A slot outside UIMark's range is left as it is, and index keeps its value.
                if (index != -1
                    && index < Singleton<TipUIFrameManager>.Instance.UIMark.Count)
                {
                    Singleton<TipUIFrameManager>.Instance.UIMark[index] = false;
                    index = -1;
                }
            }

            if (!hasResponse)
            {
                // If a refresh handler is registered it runs now; otherwise a flag is stored on
                // FriendManager instead.
                if (FriendManager.GetInstance().FriendApplyRefresh != null)
                {
                    FriendManager.GetInstance().FriendApplyRefresh();
                }
                else
                {
                    FriendManager.GetInstance().setHasApplyAddFriend(true);
                }
            }
        }

        if (TipNameLabel != null)
        {
            TipNameLabel = null;
        }
        base.OnRelease();
    }
}
