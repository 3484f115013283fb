/*
 * A numeric picker panel. SettingValue stores the allowed range, the starting value, the larger
 * step and the result callback, and fills in the labels. The button handlers change the value by 1
 * or by the stored step, clamped to the range, or jump straight to either bound, and rewrite the
 * Value label each time. MakeSure hands the final value to the callback and then hides the panel.
 */
using UnityEngine;

public class GuildMileageConditionsNumber : MonoBehaviour
{
    public UILabel LabelControl;
    public UILabel LabelName;
    public UILabel LabelL2;
    public UILabel LabelR2;
    public UILabel Value;
    private int _curValue;
    private int _curMin;
    private int _curMax;
    private int _curAddValue;
    private System.Action<int> callback;
    /// <summary>
    /// The starting value is shown as given and is not clamped. The first clamped button press
    /// pulls it into range: with min 0, max 10 and a default of 15, ButtonAdd gives Clamp(16, 0,
    /// 10) = 10.
    /// </summary>
    public void SettingValue(int min, int max, string name, int defaultValue,int addValue,System.Action<int> callback)
    {
        _curValue = defaultValue;
        this.callback = callback;
        _curMin = min;
        _curMax = max;
        _curAddValue = addValue;
        Value.text = defaultValue.ToString();
        LabelName.text = name;
        LabelL2.text = "-" + addValue;
        LabelR2.text = "+" + addValue;
        // The range label joins the localized prefix with min and max, so the player sees the same
        // bounds that every clamp below uses.
        LabelControl.text =  UIText.Instance.GetTextValue("编辑范围")+":" + min + "-" + max;
    }
    public void ButtonAdd()
    {
        _curValue = Mathf.Clamp(_curValue + 1, _curMin, _curMax);
        Value.text = _curValue.ToString();
    }
    public void ButtonSubtract()
    {
        _curValue = Mathf.Clamp(_curValue -1, _curMin, _curMax);
        Value.text = _curValue.ToString();
    }
    public void ButtonAddEx()
    {
        // The larger step stops at the bound instead of overshooting: a value of 7, a step of 5
        // and a max of 10 give Clamp(12, 0, 10) = 10.
        _curValue = Mathf.Clamp(_curValue + _curAddValue, _curMin, _curMax);
        Value.text = _curValue.ToString();
    }
    public void ButtonSubtractEx()
    {
        _curValue = Mathf.Clamp(_curValue - _curAddValue, _curMin, _curMax);
        Value.text = _curValue.ToString();
    }
    public void ButtonMax()
    {
        // The bound is written directly without clamping, because it is the range end itself.
        _curValue = _curMax;
        Value.text = _curValue.ToString();
    }
    public void ButtonMini()
    {
        _curValue = _curMin;
        Value.text = _curValue.ToString();
    }
    public void MakeSure()
    {
        // With no callback the value is dropped, but the panel still closes.
        if (callback != null)
        {
            callback.Invoke(_curValue);
        }
        Close();
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
