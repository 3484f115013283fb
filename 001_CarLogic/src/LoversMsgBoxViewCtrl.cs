/*
 * A reusable lovers message box. Show stores the confirm and cancel callbacks, then fills the
 * title, texts and button labels, using localized defaults for empty arguments. It can also show a
 * ring panel with a custom message that the player may edit. Confirm passes the input text to its
 * callback; either button then hides the box. The input is filtered on every change through
 * GlobalManager.DeleteIllegal.
 */
using System;
using UnityEngine;

public class LoversMsgBoxViewCtrl : MonoBehaviour
{
    public GameObject gObjBtnCancel;
    public UIGrid gridAction;

    public UILabel labelTitle;
    public UILabel labelTextMain;
    public UILabel labelTextSub;
    public UILabel labelBtnTextOK;
    public UILabel labelBtnCancelTextOK;
    public GameObject gObjEffect;

    public GameObject gObjRingShow;
    public BoxCollider boxColliderLable;
    public UIInput labelCustom;

    Action<string> acConfrim;
    Action acCancel;

    void Awake()
    {
        // Removing before adding leaves exactly one registration of the change handler.
        labelCustom.onChange.Remove(new EventDelegate(this, "OnInputValueChange"));
        labelCustom.onChange.Add(new EventDelegate(this, "OnInputValueChange"));
    }

    void OnInputValueChange()
    {
        labelCustom.value = Singleton<GlobalManager>.Instance.DeleteIllegal(labelCustom.value);
    }
    void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The parameter order differs from Show (textSub comes before title); Show passes the values
    /// in this order.
    /// </summary>
    void UpdateUI(string textMain, string textSub = "", string title = "", bool isShowBtnCancel = false, bool isShowEffect = false, string textBtnConfrim = "", string textBtnCancel = "", bool isRingShow = false, bool isCustom = false, string strCustom = "")
    {
        labelTextMain.text = textMain;

        string strTemp = Singleton<UIText>.Instance.GetTextValue("LoversScenes_TitleTip");
        string strBtnOK = Singleton<UIText>.Instance.GetTextValue("LoversScenes_BtnOK");
        string strBtnCancel = Singleton<UIText>.Instance.GetTextValue("LoversScenes_BtnCancel");

        if (string.IsNullOrEmpty(title) == false)
        {
            strTemp = title;
        }

        labelTitle.text = strTemp;

        if (string.IsNullOrEmpty(textBtnConfrim) == false)
        {
            strBtnOK = textBtnConfrim;
        }

        labelBtnTextOK.text = strBtnOK;

        if (string.IsNullOrEmpty(textBtnCancel) == false)
        {
            strBtnCancel = textBtnCancel;
        }
        labelBtnCancelTextOK.text = strBtnCancel;

        if (string.IsNullOrEmpty(textSub) == false)
        {
            labelTextSub.text = textSub;
        }
        else
        {
            labelTextSub.text = string.Empty;
        }
        gObjBtnCancel.gameObject.SetActive(isShowBtnCancel);
        // Asks the grid to lay the buttons out again, since the cancel button may have appeared or
        // gone.
        gridAction.repositionNow = true;

        if (gObjEffect != null)
        {
            gObjEffect.SetActive(isShowEffect);
        }

        gObjRingShow.SetActive(isRingShow);
        if (isRingShow)
        {
            labelCustom.value = strCustom;
            // The input's collider and background sprite are enabled only when isCustom, so the
            // message can be edited only in that case; otherwise it is shown read-only.
            boxColliderLable.enabled = isCustom;
            gObjRingShow.transform.Find("SpriteBg").gameObject.SetActive(isCustom);
        }
    }

    public void Show(string textMain,
        string title,
        string textSub = "",
        bool isShowBtnCancel = false,
        bool isShowEffect = false,
        Action<string> _acConfrim = null,
        Action _acCancel = null,
        string textBtnConfrim = "",
        string textBtnCancel = "",
        bool isRingShow = false,
        bool isCustom = false,
        string strCustom = ""
        )
    {
        acConfrim = _acConfrim;
        acCancel = _acCancel;

        UpdateUI(textMain, textSub, title, isShowBtnCancel, isShowEffect, textBtnConfrim, textBtnCancel, isRingShow, isCustom, strCustom);

        gameObject.SetActive(true);
    }

    public void OnConfrim()
    {
        if (acConfrim != null)
        {
            acConfrim(labelCustom.value);
            // The input is cleared only when a confirm callback ran, so a later box does not show
            // the old message.
            labelCustom.value = string.Empty;
        }

        Close();
    }

    public void OnCancel()
    {
        if (acCancel != null)
        {
            acCancel();
        }

        Close();
    }
}
