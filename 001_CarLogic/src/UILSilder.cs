/*
 * Extends the NGUI slider with integer minimum, maximum and current values, mirrored into optional
 * labels. CurrentValue sets sliderValue to current divided by maximum, so MaxValue must be set
 * first. For example, current 30 with max 120 gives 0.25. MinValue affects only its label.
 */
using UnityEngine;

public class UILSilder : UISlider
{
    public UILabel MaxText;
    public UILabel MinText;
    public UILabel CurrentText;
    private int _max;
    private int _min; 
    private int _currentValue;

    public int MaxValue {
        get
        {
            return _max;
        }
        set
        {
            _max = value;
            string text = _max.ToString();
            // Zero or negative limits are shown as "?".
            if (_max <= 0)
            {
                text = "?";
            }
            if(MaxText != null)
                MaxText.text = text ;
        }
    }
    public int MinValue
    {
        get
        {
            return _min;
        }
        set
        {
            _min = value;
            string text = _min.ToString();
            if (_min <= 0)
            {
                text = "?";
            }
            if(MinText != null)
                MinText.text = text;
        }
    }
    public int CurrentValue
    {
        get
        {
            return _currentValue;
        }
        set
        {
            _currentValue = value;
            sliderValue = (float)_currentValue / (float)_max;
            if(CurrentText != null)
                CurrentText.text = _currentValue.ToString();
        }
    }

    /// <summary>
    /// Shows "?" in all three labels without changing the stored values.
    /// </summary>
    public void UnknowText()
    {
        if (MinText != null)
            MinText.text = "?";
        if (CurrentText != null)
            CurrentText.text = "?";
        if (MaxText != null)
            MaxText.text = "?";

    }
}
