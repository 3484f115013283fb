/*
 * Shows one car stat as an NGUI bar pair with number labels: a base bar for the current value and
 * an addition bar, tinted green or red, for a gain or loss. The Show and Compare methods read
 * numbers from RefitUtily.Instance.GetPerformance, using the first ref output as the bar's fill
 * fraction and the second as the displayed number. They funnel these into SetBase and SetAddition,
 * which animate each sprite's width with the TweenWidth that Awake attaches, growing it from width
 * 1 to fraction times MaxWidth.
 */
using UnityEngine;

public class UICarBasicBar : MonoBehaviour {
    public UISprite basicBar;
    public UISprite addBar;

    public UILabel basicText;
    public UILabel addText;

    /// <summary>
    /// Full-bar width in pixels; a fill fraction of 0.5 with MaxWidth 200 tweens the bar to width
    /// 100.
    /// </summary>
    public int MaxWidth = 1;
    public UILabel titleText;
    public UISprite notation;
    /// <summary>
    /// Shared with UICarScore so gains and losses use the same green and red everywhere.
    /// </summary>
    public static Color32 c32Green = new Color32(0x85, 0xff, 0, 255);
    public static Color32 c32Red = new Color32(0xf5, 0x3a, 0x3a, 255);
    
    private TweenWidth basicTw;
    private TweenWidth addTw;

    private int FromWidth = 1;

    void Awake(){
        AttachTween(basicBar, ref basicTw);
        AttachTween(addBar, ref addTw);
        //先把寬度縮小
        addBar.width = FromWidth;
        basicBar.width = FromWidth;
    }

    void AttachTween(UISprite tran,ref TweenWidth tw){
        // A null sprite leaves its tween reference unset; SetBase, SetAddition and RePlay check
        // the sprite before touching its tween.
        if (tran != null) {
            var go = tran.gameObject;
            //init basic
            tw = go.GetComponent<TweenWidth>();
            // An existing TweenWidth on the sprite is reused with its own timing; only a newly
            // added one gets the 0.1 s duration and 0.01 s delay.
            if (tw == null) {
                tw = go.AddComponent<TweenWidth>();
                tw.duration = 0.1f;
                tw.delay = 0.01f;
            }
            tw.from = 1;
            tw.to = 1;
            // Left disabled so nothing animates until a value is set.
            tw.enabled = false;
        }
    }

    //filled size
    void SetBase(float val, int valueText)
    {
        // Fractions outside (0, 1] leave the bar width untouched, but every caller here clamps to
        // [0.0001, 1] first, so the tween normally runs.
        if (basicBar != null && val > 0 && val <= 1)
        {
            int from = FromWidth;
            var to = from;
            to = (int)(val * MaxWidth);
            
            basicTw.from = from;
            basicTw.to = to;
            basicTw.ResetToBeginning();
            basicTw.Play();

        }

        if (basicText != null)
        {
            basicText.text = valueText.ToString();
        }
        if (basicText != null)
        {
            // A zero or negative number hides the label, although its text is still updated.
            basicText.gameObject.SetActive(valueText > 0f);
        }
    }

    void SetAddition(float val, int valueText)
    {
        // The sign of valueText alone decides green versus red and which arrow sprite is used; val
        // only sets the width.
        bool add = valueText > 0;
        if (addBar != null)
        {
            addBar.gameObject.SetActive(valueText != 0);
            // Zero means no change: the addition bar, its label and the arrow are all hidden.
            if (valueText == 0) {
                addBar.transform.localScale = basicBar.transform.localScale;
            } else {
                //add is green, cut is red.
                addBar.spriteName = add ? "garage-refit-add-bar" : "garage-refit-cut-bar";
                //from filled
                int from = FromWidth;
                var to = from;
                to = (int)(val * MaxWidth);
                
                addTw.from = from;
                addTw.to = to;
                
                addTw.ResetToBeginning();
                addTw.Play();
            }
        }

        if (addText != null)
        {
            addText.text = Mathf.Abs(valueText).ToString();
            addText.color = add ? c32Green : c32Red;
            addText.gameObject.SetActive(valueText != 0);
        }

        if (notation != null)
        {
            notation.spriteName = add ? "jiantou-lv" : "jiantou-hong";
            notation.gameObject.SetActive(valueText != 0);
        }
    }


    public void RePlay()
    {
        if (addBar != null)
        {
            int from = FromWidth;
            int to = addBar.width;
            
            addTw.from = from;
            addTw.to = to;
            
            addTw.ResetToBeginning();
            addTw.Play();
        }
        if (basicBar != null)
        {
            int from = FromWidth;
            int to = basicBar.width;
            
            basicTw.from = from;
            basicTw.to = to;
            
            basicTw.ResetToBeginning();
            basicTw.Play();
        }
    }

    /// <summary>
    /// Floors basicValue for display and carries its fractional part into addValue before flooring,
    /// so the shown gain matches the floored total. For example, basicValue 12.5 and addValue 3.25
    /// give floatValue 0.5, a base label of 12 and an addition label of floor(3.75) = 3, which
    /// equals floor(15.75) minus 12.
    /// </summary>
    public void SetValue(float basicPrecent,float nextPrecent, float basicValue,float addValue)
    {
        //v = value - floor(value);
        var floatValue = basicValue - (float)Mathf.FloorToInt(basicValue);
        SetBase(Mathf.Clamp(basicPrecent,0.0001f, 1f), Mathf.FloorToInt(basicValue));
        SetAddition(Mathf.Clamp(nextPrecent, 0.0001f, 1f), Mathf.FloorToInt(addValue+ floatValue));
    }

    public void ShowBasicInfo(CarVO vo, DeviceType dt,CarBaseInfoType ci)
    {
        float curValue = 0;
        float curRate = 0;

        // The car's own device level selects which performance entry is shown, and the addition
        // bar is given zero so it stays hidden.
        var level = vo.GetDeviceLevel(dt);
        RefitUtily.Instance.GetPerformance(vo,level, dt, ref curValue,ref curRate);

        SetValue(curValue, 0, curRate, 0);
    }

    //result = this - rhs；
    public void CompareCar(CarVO lhs, CarVO rhs, DeviceType dt, CarBaseInfoType ci)
    {
        //两台车性能各自对应的比率，值
        float lCurValue = 0;
        float lCurRate = 0;

        float rCurValue = 0;
        float rCurRate = 0;

        var lLevel = lhs.GetDeviceLevel(dt);
        var rLevel = rhs.GetDeviceLevel(dt);

        RefitUtily.Instance.GetPerformance(lhs, lLevel, dt, ref lCurValue, ref lCurRate);
        RefitUtily.Instance.GetPerformance(rhs, rLevel, dt, ref rCurValue, ref rCurRate);
        //比较结果
        float diff;
        // The sign of lhs minus rhs picks which car's fill fraction goes to the base bar and which
        // to the addition bar; the base label shows rhs's number in both branches.
        diff = lCurRate - rCurRate;

        if (diff >= 0f)//this - rhs大于零,this<rhs:增加，否则减少
        {
            //取小数部分:left
            var leftRatio = (float)(lCurRate - Mathf.FloorToInt(lCurRate));
            //设置较小的
            SetBase(Mathf.Clamp(rCurValue, 0.0001f, 1f), Mathf.FloorToInt(rCurRate));
            SetAddition(Mathf.Clamp(lCurValue, 0.0001f, 1f), Mathf.FloorToInt(leftRatio - diff));
        }
        else
        {
            //取小数部分:left
            var rightRatio = (float)(lCurRate - Mathf.FloorToInt(lCurRate));

            //设置较小的
            SetBase(Mathf.Clamp(lCurValue, 0.0001f, 1f), Mathf.FloorToInt(rCurRate));
            SetAddition(Mathf.Clamp(rCurValue, 0.0001f, 1f), Mathf.FloorToInt(rightRatio - diff));
        }
    }

    //when the car is locked.
    public void CompareNextDevice(CarVO vo, DeviceType dt, CarBaseInfoType ci)
    {
        var curLevel = vo.GetDeviceLevel(dt);

        float curValue = 0;
        float curRate = 0;

        float nextValue = 0;
        float nextRate = 0;



        RefitUtily.Instance.GetPerformance(vo, curLevel, dt, ref curValue, ref curRate);
        // Samples the same car one device level above its current one; the sign of current minus
        // next then picks the bars the same way CompareCar does.
        RefitUtily.Instance.GetPerformance(vo, curLevel + 1, dt, ref nextValue, ref nextRate);

        float diff;//中间数据
        diff = curRate - nextRate;
        if (diff >= 0f)//比较量大于零:下一级比当前级别，值还小，增加bar为扣除bar
        {
            //取小数部分:cur
            var curRatio = (float)(curRate - Mathf.FloorToInt(curRate));

            SetBase(Mathf.Clamp(nextValue, 0.0001f, 1f), Mathf.FloorToInt(curRate));
            SetAddition(Mathf.Clamp(curValue, 0.0001f, 1f), Mathf.FloorToInt(curRatio - diff));
        }else
        {
            //取小数部分:cur
            var nextRatio = (float)(curRate - Mathf.FloorToInt(curRate));

            SetBase(Mathf.Clamp(curValue, 0.0001f, 1f), Mathf.FloorToInt(curRate));
            SetAddition(Mathf.Clamp(nextValue, 0.0001f, 1f), Mathf.FloorToInt(nextRatio - diff));
        }
    }

    // CurrentCar: should not be null --> if the currentCar not exists, should give other exception here.
    public void CompareNextCar(CarVO curCar, CarVO upgradeCar, DeviceType dt, CarBaseInfoType ci)
    {
        // Returns without touching the bar if either car is null, so the bar keeps whatever it
        // showed before.
        if (curCar == null || upgradeCar == null)
            return;
        var curLevel = curCar.GetDeviceLevel(dt);
        float curValue = 0;
        float curRate = 0;

        float upgradeValue = 0;
        float upgradeRate = 0;
        /////////// Car Property ///////////
        RefitUtily.Instance.GetPerformance(curCar, curLevel, dt, ref curValue, ref curRate);
        // The upgrade car is always read at device level 0, while the current car uses its own
        // level.
        RefitUtily.Instance.GetPerformance(upgradeCar, 0, dt, ref upgradeValue, ref upgradeRate);

        float diffValue = upgradeRate - curRate;
        // A car_id of zero or below is treated as no upgrade, so only the current value is shown.
        // With an upgrade, curRate 10.5 and upgradeRate 13 give diffValue 2.5, and SetValue shows
        // 10 with an addition of floor(2.5 + 0.5) = 3.
        if (upgradeCar.car_id > 0)
        { // // there's a upgrade car
            SetValue(curValue, upgradeValue, curRate, diffValue);
        }
        else
        { // // there's no more upgrade
            SetValue(curValue, 0, curRate, 0);
        }

    }

}
