/*
 * Draws six performance bars for a car, each tied to one device type, and can overlay a bar that
 * previews the next device level. UpdateAllBasicUI fills every basic bar from the car's current
 * device levels and then switches on the toggle that hides the preview. UpdateAddScore switches on
 * one type's preview toggle and sets its bar. Scores come from RefitUtily.GetPerformance, which
 * fills two floats through ref parameters; the basic bars use the first one.
 */
using UnityEngine;

public class CarPerformanceViewCtrl : MonoBehaviour
{
    //基础评分
    public UIProgressBar _basicBarOfAccSpeed;
    public UIProgressBar _basicBarOfDrift;
    public UIProgressBar _basicBarOfBigPower;
    public UIProgressBar _basicBarOfMaxSpeed;
    public UIProgressBar _basicBarOfSteer;
    public UIProgressBar _basicBarOfGasCollection;

    //升级评分
    public UIProgressBar _addBarOfAccSpeed;
    public UIProgressBar _addBarOfDrift;
    public UIProgressBar _addBarOfBigPower;
    public UIProgressBar _addBarOfMaxSpeed;
    public UIProgressBar _addBarOfSteer;
    public UIProgressBar _addBarOfGasCollection;

    //不显示升级加成
    public GameObject _hideAddScore;
    //设备状态
    //有设备
    public GameObject _gObjOfAccSpeed;
    public GameObject _gObjOfDrift;
    public GameObject _gObjOfBigPower;
    public GameObject _gObjOfMaxSpeed;
    public GameObject _gObjOfSteer;
    public GameObject _gObjOfGasCollection;
    private bool _isShowAddScore = false;

    void Start()
    {
    }

    public void Init(CarVO carVO)
    {
        UpdateAllBasicUI(carVO);
    }

    // Update is called once per frame
    void Update()
    {
    }

    //更新个性能和评分
    public void UpdateAllBasicUI(CarVO carVO)
    {
        UpdateBasicScore(carVO, DeviceType.AccPower);
        UpdateBasicScore(carVO, DeviceType.LineSpeed);
        UpdateBasicScore(carVO, DeviceType.JetPower);
        UpdateBasicScore(carVO, DeviceType.GasRate);
        UpdateBasicScore(carVO, DeviceType.MaxSpeed);
        UpdateBasicScore(carVO, DeviceType.JetTime);
        HideAddScore();
        UpdateBasicPerformancePicture();
    }

    /// <summary>
    /// The bar names do not match the device types: LineSpeed drives the max-speed bar, JetPower
    /// the steer bar, MaxSpeed the drift bar and JetTime the big-power bar. Other types change
    /// nothing.
    /// </summary>
    public void UpdateBasicScore(CarVO carVO, DeviceType dt)
    {
        switch (dt)
        {
            case DeviceType.AccPower:
                UpdateBasicScoreByDeviceType(carVO, dt, _basicBarOfAccSpeed);
                break;
            case DeviceType.LineSpeed:
                UpdateBasicScoreByDeviceType(carVO, dt, _basicBarOfMaxSpeed);
                break;
            case DeviceType.JetPower:
                UpdateBasicScoreByDeviceType(carVO, dt, _basicBarOfSteer);
                break;
            case DeviceType.GasRate:
                UpdateBasicScoreByDeviceType(carVO, dt, _basicBarOfGasCollection);
                break;
            case DeviceType.MaxSpeed:
                UpdateBasicScoreByDeviceType(carVO, dt, _basicBarOfDrift);
                break;
            case DeviceType.JetTime:
                UpdateBasicScoreByDeviceType(carVO, dt, _basicBarOfBigPower);
                break;
            default:
                break;
        }
    }

    private void UpdateBasicScoreByDeviceType(CarVO carVO, DeviceType dt, UIProgressBar bar)
    {
        
        float scownformation2 = 0;
        float scoresdsd = 0;
        // The device's current level picks which performance is read.
        int nguia = carVO.GetDeviceLevel(dt);

        RefitUtily.Instance.GetPerformance(carVO, nguia, dt, ref scownformation2, ref scoresdsd);
        // A missing bar is skipped, so only the score lookup runs.
        if (bar != null)
        {
            bar.value = scownformation2;
        }
    }

    /// <summary>
    /// Uses the same type-to-bar mapping as UpdateBasicScore, each pairing a preview toggle object
    /// with its bar.
    /// </summary>
    public void UpdateAddScore(CarVO carVO, DeviceType dt)
    {
        switch (dt)
        {
            case DeviceType.AccPower:
                UpdateAddScoreByDeviceType(carVO, dt, _gObjOfAccSpeed, _addBarOfAccSpeed);
                break;
            case DeviceType.LineSpeed:
                UpdateAddScoreByDeviceType(carVO, dt, _gObjOfMaxSpeed, _addBarOfMaxSpeed);
                break;
            case DeviceType.JetPower:
                UpdateAddScoreByDeviceType(carVO, dt, _gObjOfSteer, _addBarOfSteer);
                break;
            case DeviceType.GasRate:
                UpdateAddScoreByDeviceType(carVO, dt, _gObjOfGasCollection, _addBarOfGasCollection);
                break;
            case DeviceType.MaxSpeed:
                UpdateAddScoreByDeviceType(carVO, dt, _gObjOfDrift, _addBarOfDrift);
                break;
            case DeviceType.JetTime:
                UpdateAddScoreByDeviceType(carVO, dt, _gObjOfBigPower, _addBarOfBigPower);
                break;
            default:
                break;
        }
    }


    void UpdateAddScoreByDeviceType(CarVO carVO, DeviceType dt, GameObject performance, UIProgressBar bar)
    {
        float score = 0;
        float scoreOld = 0;
        float scoreNew = 0;
        float scoreNewOld = 0;

        int nguia = carVO.GetDeviceLevel(dt);

        RefitUtily.Instance.GetPerformance(carVO, nguia, dt, ref score, ref scoreOld);
        // Reads the same device at the next level up so the two results can be compared.
        RefitUtily.Instance.GetPerformance(carVO, nguia + 1, dt, ref scoreNew, ref scoreNewOld);
        string addscore = string.Empty;
        // A negative difference keeps its own minus sign, and any other gets "+", e.g. 0.5 gives
        // "+0.50" and -0.25 gives "-0.25".
        float cha = (scoreNewOld - scoreOld);
        if (cha < 0)
        {
            addscore = cha.ToString("f2");
        }
        else
        { 
            addscore = "+" + cha.ToString("f2");
        }

        // Switching this type's toggle on shows its preview.
        performance.GetComponent<UIToggle>().value = true;
        int actionList = Mathf.FloorToInt(scoreNewOld) - Mathf.FloorToInt(scoreOld);
        
        D.Log("=============== " + dt.ToString() + "  " + scoreOld.ToString() + "  " + score.ToString());
        D.Log("=============== " + dt.ToString() + "  " + scoreNewOld.ToString() + "  " + scoreNew.ToString());

        // Values below 0.95 are raised by 0.05, e.g. 0.60 becomes 0.65, so the bar stays at or
        // below 1 when the score does.
        if (scoreNew < 0.95)
        {
            scoreNew += 0.05f;
        }
        bar.value = scoreNew;
    }

    public void HideAddScore()
    {
        // Hides the previews by switching on the dedicated hide toggle.
        _hideAddScore.GetComponent<UIToggle>().value = true;
    }

    public void SetIsShowAddScore(bool isShowAddScore)
    {
        _isShowAddScore = isShowAddScore;
    }

    void UpdateBasicPerformancePicture()
    {

    }

    void UpdateAddPerformancePicture()
    {
    }

    public void HideIncrementGraph()
    {

    }
}
