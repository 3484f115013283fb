/*
 * Treats a line as a set of child sprites named SubLine0 to SubLineN-1, each with its own child
 * "Sprite" as a background. On Awake it collects them, disables the foreground sprites and gives
 * each background its foreground's width. Reset collects them again in the editor, and context
 * menu entries allow showing, hiding and resizing by hand.
 */
using UnityEngine;

public class UISectionLine : MonoBehaviour
{
    private UISprite[] subLine;

    private void Reset()
    {
        subLine = GetSprite();
    }

    private void Awake()
    {
        subLine = GetSprite();
        HideForeground();
        SetBackgroundLength();
    }

    private UISprite[] GetSprite()
    {
        // Each index below childCount must match a child named "SubLine" plus that index. Find
        // returns null for a name with no matching child.
        int count = transform.childCount;
        UISprite[] uiSprite = new UISprite[count];
        for (int i = 0; i < count; i++)
        {
            uiSprite[i] = transform.Find("SubLine" + i).GetComponent<UISprite>();
        }
        return uiSprite;
    }

    public void SetForeground(bool val)
    {
        
        for (int i = 0, len = subLine.Length; i < len; i++)
        {
            // Null entries are logged and skipped, so the remaining sublines are still toggled.
            if (subLine[i] == null)
            {
                D.LogError(gameObject.NodePathUtilParent() + "子线没有配置");
                continue;
            }
            subLine[i].enabled = val;
        }
    }

    [ContextMenu("SetBackgroundLength")]
    private void SetBackgroundLength()
    {
        for (int i = 0, len = subLine.Length; i < len; i++)
        {
            if (subLine[i] == null)
            {
                D.LogError(gameObject.NodePathUtilParent() + "子线没有配置");
                continue;
            }

            UISprite foreSprite = subLine[i];
            // The foreground sets the size: the background's width is copied from it and never the
            // other way round.
            UISprite backSprite = subLine[i].transform.Find("Sprite").GetComponent<UISprite>();
            backSprite.width = foreSprite.width;
        }
    }

    [ContextMenu("HideForeground")]
    public void HideForeground()
    {
        SetForeground(false);
    }

    [ContextMenu("ShowForeground")]
    public void ShowForeground()
    {
        SetForeground(true);
    }
}
