/*
 * Fills one prize cell. On first use it finds the name label, icon texture and tag sprite under
 * its own transform and caches them. It then sets the name, shows the tag only for a nonzero
 * effect, and assigns the icon or logs an error when no texture came.
 */
using UnityEngine;

public class UIGamblePrizeItem : UIBehaviour {

    UILabel _lblPrizeName;
    UITexture _txtrIcon;
    UISprite _sprType;

    string[] _typeNames = new string[]{
        "HotScene_ngico_Background_Normal",
        "HotScene_xianshiico_Background_Normal",
        "HotScene_zhenpinico_Background_Normal",
        "HotScene_huodongico_Background_Normal"
    };
    public void InitUIs(string prizeName, int effect, Texture txtrIcon)
    {
        if (_lblPrizeName == null)
        {
            _lblPrizeName = GetTransformByNodePath("PeepItem_Name").GetComponent<UILabel>();
        }
        if (_txtrIcon == null)
        {
            _txtrIcon = GetTransformByNodePath("PeepItem_Icon").GetComponent<UITexture>();
        }
        if (_sprType == null)
        {
            _sprType = GetTransformByNodePath("PeepItem_Tip").GetComponent<UISprite>();
        }
        _lblPrizeName.text = prizeName;
        if (effect == 0)
        {
            _sprType.gameObject.SetActive(false);
        }
        else
        {
            _sprType.gameObject.SetActive(true);
            // Effect values start at 1, so effect 1 picks the first sprite name and effect 4 the
            // last.
            _sprType.spriteName = _typeNames[effect-1];
        }
        if (txtrIcon != null)
        {
            _txtrIcon.mainTexture = txtrIcon;
        }
        else
        {
            D.LogError("Faild to load icon texture!");
        }
    }


}
