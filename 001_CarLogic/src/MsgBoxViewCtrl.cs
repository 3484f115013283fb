/*
 * Reusable confirm/cancel box. Awake finds the buttons and labels at fixed paths under RootTween
 * and wires the clicks. SetInfos fills the text and callbacks and hides Cancel for submit-only
 * boxes. Show activates the box under a UI camera. Either button dismisses the box by deactivating
 * and unparenting it, then invokes that button's callback.
 */
using UnityEngine;

public class MsgBoxViewCtrl : MonoBehaviour {

    GameObject btnSubmit;
    GameObject btnCancel;
    UILabel labelTitle;
    UILabel labelContent;

    System.Action<GameObject> _delegateOnSubmit;
    System.Action<GameObject> _delegateOnCancel;
    Transform uiCameraParent;

	void Awake () 
    {
        btnSubmit = transform.Find("RootTween/Template/ButtonSubmit").gameObject;
        btnCancel = transform.Find("RootTween/Template/ButtonCancel").gameObject;
        labelTitle = transform.Find("RootTween/Template/LabelTitle").GetComponent<UILabel>();
        labelContent = transform.Find("RootTween/Content/LabelContent").GetComponent<UILabel>();

        btnSubmit.GetComponent<UIEventListener>().onClick = OnSubmit;
        btnCancel.GetComponent<UIEventListener>().onClick = OnCancel;
	}

	
	void Update () {
	
	}

    /// <summary>
    /// Needs Awake to have run. The callbacks are replaced on each call, and a null callback means
    /// the button only dismisses the box.
    /// </summary>
    public void SetInfos(string strContent, bool isShowSubmitOnly = true, System.Action<GameObject> delegateOnSubmit = null, System.Action<GameObject> _delegateOnCancel = null, string strTitle = "温馨提示")
    {
        this.SetMsgBoxStyle(isShowSubmitOnly);
        this._delegateOnSubmit = delegateOnSubmit;
        this._delegateOnCancel = _delegateOnCancel;
        labelTitle.text = strTitle;
        labelContent.text = strContent;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The box must sit under a UICamera the first time it is shown; later calls reuse that
        // camera after Dismiss has unparented the box.
        UICamera uiCamera = transform.GetComponentInParent<UICamera>();
        if (uiCamera != null)
        {
            uiCameraParent = uiCamera.transform;
        }
        transform.parent = uiCameraParent;
    }

    void SetMsgBoxStyle(bool isShowSubmitOnly)
    {
        if (isShowSubmitOnly)
        {
            btnCancel.SetActive(false);
        }
        else
        {
            btnCancel.SetActive(true);
        }
    }

    /// <summary>
    /// Unparenting is why Show keeps uiCameraParent: the next Show finds no UICamera among its
    /// parents and falls back to the cached transform.
    /// </summary>
    void Dismiss()
    {
        gameObject.SetActive(false);
        transform.parent = null;
    }

    /// <summary>
    /// Dismiss runs before the callback, so the callback can call SetInfos and Show again to reopen
    /// the box.
    /// </summary>
    void OnSubmit(GameObject gObj)
    {
        Dismiss();
        if (this._delegateOnSubmit != null)
        {
            this._delegateOnSubmit(gObj);
        }
    }

    void OnCancel(GameObject gObj)
    {
        Dismiss();
        if (this._delegateOnCancel != null)
        {
            this._delegateOnCancel(gObj);
        }
    }
}
