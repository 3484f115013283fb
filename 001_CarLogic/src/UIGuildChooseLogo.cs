/*
 * Lets the player combine a background and a foreground into a guild logo. Show fills both grids
 * from GuildDefine's sprite lists. Each cell's click stores its index and refreshes the preview,
 * and GuildDefine.GetLogoId turns the two indexes into one logo id. Confirming checks that the id
 * can be used before closing. Closing hides the object and then calls the callback given to Show.
 */
using System;
using UnityEngine;

/// <summary>
/// Guild logo picker: one grid of backgrounds and one of foregrounds, a preview of the pair, and
/// confirm or cancel, which hide it and report (logo id, confirmed).
/// </summary>
public class UIGuildChooseLogo : MonoBehaviour
{
    public UIGrid GridBg;
    public UIGrid GridFg;
    public UIGuildLogo LogoPreview;

    private Action<int, bool> _onClose;
    private int _bgId;
    private int _fgId;

    public void Show(Action<int, bool> onClose)
    {
        _onClose = onClose;
        gameObject.SetActive(true);
        Fill(GridBg, GuildDefine.BGList.Count, true);
        Fill(GridFg, GuildDefine.PHList.Count, false);
        Preview();
    }

    void Fill(UIGrid grid, int count, bool isBg)
    {
        Transform template = grid.transform.GetChild(0);
        // Cells are cloned from the first child only until there are count of them; surplus
        // children are left as they are.
        for (int i = grid.transform.childCount; i < count; i++)
        {
            NGUITools.AddChild(grid.gameObject, template.gameObject);
        }
        for (int i = 0; i < count; i++)
        {
            // The index is copied so that each click handler keeps its own value rather than the
            // loop variable.
            int id = i;
            GameObject item = grid.transform.GetChild(i).gameObject;
            item.GetComponent<UISprite>().spriteName = isBg ? GuildDefine.BGList[i] : GuildDefine.PHList[i];
            UIEventListener.Get(item).onClick = go =>
            {
                if (isBg) _bgId = id; else _fgId = id;
                Preview();
            };
        }
        grid.Reposition();
    }

    void Preview()
    {
        LogoPreview.SetUI(GuildDefine.GetLogoId(_fgId, _bgId));
    }

    public void OnBtnOk()
    {
        int logoId = GuildDefine.GetLogoId(_fgId, _bgId);
        if (!GuildDefine.CanUseLogo(logoId))
        {
            Toast.MakeKeyText("Guild_Logo_Used");
            return;
        }
        Close(logoId, true);
    }

    public void OnBtnCancel()
    {
        Close(0, false);
    }

    void Close(int logoId, bool isSetLogo)
    {
        gameObject.SetActive(false);
        if (_onClose != null)
        {
            _onClose(logoId, isSetLogo);
        }
    }
}
