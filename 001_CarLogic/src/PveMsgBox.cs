/*
 * Shows a one-page PVE tutorial popup whose title, text, picture and voice clip depend on the
 * message type, and runs a callback when it closes. Show stores the type and close callback before
 * calling the base Show. Once the prefab is built, onBuildFinish hooks the click listener, looks
 * up the widgets, plays the voice clip and advances to step one. A click on the transparent box
 * calls NextStep again, which raises step past one and tears the box down through onDestroyTarget,
 * firing the stored callback.
 */
using UnityEngine;

public class PveMsgBox : GlobalUI<PveMsgBox>, IInit
{
    public enum MsgType
    {
        None,
        Type_StartQTE,
        Type_UseItem,
    }

    protected override string PrefabPath { get { return "Custom/ThroughCheckPoint/Prefab/PvePopMsgBox"; } }

    protected System.Action onCloseEvent;
    protected PveMsgBox.MsgType msgType;

    protected int step;

    protected UILabel TitleLabel;
    protected UISprite PictureSprite;
    protected UILabel DescLabel;
    protected UISprite Item1Sprite;
    protected UISprite Item2Sprite;

    private AudioSource sound;

    public void Init()
    {

    }

    /// <summary>
    /// Type and callback must be stored before the base Show, because onBuildFinish reads msgType
    /// to choose the clip and the page content.
    /// </summary>
    public void Show(PveMsgBox.MsgType type, System.Action onCloseEvent)
    {
        msgType = type;
        this.onCloseEvent = onCloseEvent;

        Show();
    }

    protected override void onBuildFinish()
    {
        base.onBuildFinish();

        bfg.AddListener(onMsg);

        TitleLabel = bfg.GetWidgetByName<UILabel>("#Title_UILabel");
        DescLabel = bfg.GetWidgetByName<UILabel>("#Desc_UILabel");
        PictureSprite = bfg.GetWidgetByName<UISprite>("#DescPicture_UISprite");
        Item1Sprite = bfg.GetWidgetByName<UISprite>("#DescItem1_UISprite");
        Item2Sprite = bfg.GetWidgetByName<UISprite>("#DescItem2_UISprite");

        // step starts at 0 so this first NextStep shows page 1; the next qualifying click raises
        // it to 2 and closes the box.
        step = 0;
        PlaySound();
        NextStep();
    }

    protected override void onDestroyTarget()
    {
        base.onDestroyTarget();

        if (onCloseEvent != null)
        {
            onCloseEvent();
        }
    }

    private void PlaySound()
    {
        // The AudioSource comes from the child named SoundPve2-2; for MsgType.None no case matches
        // and the clip is left as it was.
        sound = bfg.GetScriptByName<UIMessageSender>("SoundPve2-2").GetComponent<AudioSource>();
        switch (msgType)
        {
            case MsgType.Type_StartQTE:
                sound.clip = (AudioClip)(Resources.Load("Audio/Sounds/voice_guide_10") as AudioClip);
                break;
            case MsgType.Type_UseItem:
                sound.clip = (AudioClip)(Resources.Load("Audio/Sounds/voice_guide_3") as AudioClip);
                break;
        }

        if (sound != null)
        {
            sound.enabled = true;
        }
    }

    protected void NextStep()
    {
        // MsgType.None matches no case, so step still rises but no page is drawn and nothing
        // closes.
        ++step;
        
        switch (msgType)
        {
            case PveMsgBox.MsgType.Type_StartQTE:
                NextStep_QTE();
                break;
            case PveMsgBox.MsgType.Type_UseItem:
                NextStep_UseItem();
                break;
        }
        
    }

    protected void NextStep_QTE()
    {
        // Any step after the first closes the box; onDestroyTarget also invokes the close
        // callback.
        if(step > 1)
        {
            onDestroyTarget();
            return;
        }

        if(TitleLabel != null)
        {
            TitleLabel.text = "加速练习";
        }

        if(DescLabel != null)
        {
            DescLabel.text = "当圆点移动到白色区域时，\n点击屏幕，触发加速！";
        }

        if(PictureSprite != null)
        {
            PictureSprite.gameObject.SetActive(true);
        }

        if(Item1Sprite != null)
        {
            Item1Sprite.gameObject.SetActive(false);
        }

        if(Item2Sprite != null)
        {
            Item2Sprite.gameObject.SetActive(false);
        }
    }

    protected void NextStep_UseItem()
    {
        if (step > 1)
        {
            onDestroyTarget();
            return;
        }

        if (TitleLabel != null)
        {
            TitleLabel.text = "道具练习";
        }

        if (DescLabel != null)
        {
            DescLabel.text = "现在我来教你道具的使用！";
        }

        if (PictureSprite != null)
        {
            PictureSprite.gameObject.SetActive(false);
        }

        // Only sprite names are swapped here; the item sprites keep whatever active state they
        // already have.
        if (Item1Sprite != null)
        {
            Item1Sprite.spriteName = "shield";
        }

        if (Item2Sprite != null)
        {
            Item2Sprite.spriteName = "ufo";
        }
    }

	protected void onMsg( UIMessage msg )
	{
		switch( msg.Type )
		{
			case FunctionType.COMMON_CLICK:
				switch(msg.Script.name)
                {
                    // Only clicks from the widget named #TransparentBox_UITexture advance the
                    // step; clicks from any other widget fall through.
                    case "#TransparentBox_UITexture":
                        NextStep();
                        break;

                    default:
                        break;
                }
				break;
		}
	}
}
