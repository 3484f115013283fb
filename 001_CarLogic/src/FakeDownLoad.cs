/*
 * Animates a progress bar that repeatedly fills from 0.3 to 1 while the component is enabled,
 * tracking no real transfer. Enabling resets the timers and hides the tip label, and disabling
 * empties the bar.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 假的下载模拟表现
/// </summary>
public class FakeDownLoad : MonoBehaviour
{
    private UISlider _slider;
    public UILabel _labTipLoading;
    private float _time;
    private float _value;
    public float OutOfTime;


    private void Start()
    {
        _slider = transform.Find<UISlider>("Bar");
        _slider.gameObject.SetActive(false);
    }

    public void SetLoadingName(String name, double total)
    {
    }

    void OnEnable()
    {
        OutOfTime = 0;
        _time = 0;
        _value = 0;
        if (_labTipLoading != null)
        {
            _labTipLoading.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        OutOfTime = 0;
        if (_slider)
        {
            _slider.value = 0;
        }
    }

    void Update()
    {
        if (_slider)
        {
            _time += Time.deltaTime;
            // Lerp clamps its factor, so the bar reaches 1 after 0.2 s; at 0.1 s the value is 0.3
            // + 0.7 × 0.5 = 0.65. Resetting _time starts the next cycle at 0.3.
            _value = Mathf.Lerp(0.3f, 1f, _time*5f);
            _slider.value = _value;
            if (_value >= 1f)
            {
                _time = 0;
            }            
        }
    }
}
