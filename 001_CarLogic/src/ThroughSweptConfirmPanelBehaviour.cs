/*
 * Drives the confirmation prefab: OnInit finds the label, both buttons and the toggle, and sets
 * the toggle from the don't-show flag of the current mode; OnRegister binds the clicks. OK calls
 * back with true, cancel with false, and either then destroys the panel.
 */
using System;
using UnityEngine;

internal class ThroughSweptConfirmPanelBehaviour : UIBehaviour
{
    private UILabel _countLabel;
    private UIButton _okButton;
    private UIButton _closeButton;
    private UIToggle _dontShowToggle;
    private Action<bool> _callback;

    public override void OnInit()
    {
        base.OnInit();

        _countLabel = GetTransformByName("DiamondCountLabel").GetComponent<UILabel>();
        _okButton = GetTransformByName("#MsgOk_UIButton").GetComponent<UIButton>();
        _closeButton = GetTransformByName("#MsgCancel_UIButton").GetComponent<UIButton>();
        _dontShowToggle = GetTransformByName("DontShowTipToggle").GetComponent<UIToggle>();
        _dontShowToggle.value = ThroughSweptConfirmPanel.IsSingle ? ThroughSweptConfirmPanel.IsDontShowSingle : ThroughSweptConfirmPanel.IsDontShowMulti;
    }

    protected override void OnRegister()
    {
        base.OnRegister();

        // Handlers are bound by their method names as strings, so renaming OnOkClick, OnCloseClick
        // or OnDontShowClick breaks the binding.
        AddButtonClick(_okButton, "OnOkClick");
        AddButtonClick(_closeButton, "OnCloseClick");
        AddToggleClick(_dontShowToggle, "OnDontShowClick");
    }

    protected void OnOkClick()
    {
        InvokeCallback(true);
    }

    protected void OnCloseClick()
    {
        InvokeCallback(false);
    }

    protected void InvokeCallback(bool result)
    {
        if (null != _callback)
            _callback(result);
        DestroyImmediate(this.gameObject);
    }

    protected void OnDontShowClick()
    {
        if (ThroughSweptConfirmPanel.IsSingle)
            ThroughSweptConfirmPanel.IsDontShowSingle = _dontShowToggle.value;
        else
            ThroughSweptConfirmPanel.IsDontShowMulti = _dontShowToggle.value;
    }

    #region properties
    public int DiamondCount
    {
        set
        {
            if (null != _countLabel)
                _countLabel.text = value.ToString();
        }

        get
        {
            // The count is read back from the label text, so it is 0 before the label exists.
            return (null != _countLabel) ? Int32.Parse(_countLabel.text) : 0;
        }
    }

    public Action<bool> Callback
    {
        set
        {
            _callback = value;
        }

        get
        {
            return _callback;
        }
    }
    #endregion
}
