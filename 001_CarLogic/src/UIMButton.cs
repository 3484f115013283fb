/*
 * Extends UIButton with text and background accessors that reach child widgets named LabelText and
 * SpriteBackground, looked up on first use and cached. ToRewardState and ToNormalState switch the
 * background between two fixed sprite names.
 */
using UnityEngine;
public class UIMButton : UIButton
{
    public bool autoColliderSize = true;
    private UILabel _labelText;
    protected UILabel labelText { 
        get 
        {
            if(_labelText == null)
            {
                // The child must exist under exactly this name for the lookup to find it.
                _labelText = transform.Find("LabelText").GetComponent<UILabel>();
            }
            return _labelText;
        }
    }

    private UISprite _spriteBackground;
    protected UISprite spriteBackground { 
        get 
        {
            if(_spriteBackground == null)
            {
                _spriteBackground = transform.Find("SpriteBackground").GetComponent<UISprite>();
            }
            return _spriteBackground;
        }
    }

    /// <summary>
    /// 显示文字
    /// </summary>
    public string text {
        get 
        {
            // Without a label the getter gives an empty string, and the setter does nothing.
            if(labelText == null)return string.Empty;
            return labelText.text;
        } 
        set
        {
            if (labelText == null) return;
            labelText.text = value;
        }
    }

    /// <summary>
    /// 按钮的背景
    /// </summary>
    public string background {
        get 
        {
            if(spriteBackground == null)return string.Empty;
            return spriteBackground.spriteName;
        }
        set
        {
            if (spriteBackground == null) return;
            spriteBackground.spriteName = value;
        }
    }
    public void ToRewardState()
    {
        // Sets the name directly, so the sprite must exist in the background's atlas.
        background = "Common_xuanzeanniu_Button_Normal";
    }
    public void ToNormalState()
    {
        background = "Common_xuanzeanniu_Button_Normal2";
    }
}
