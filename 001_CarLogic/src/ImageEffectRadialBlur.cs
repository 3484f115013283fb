/*
 * A post-process radial blur whose strength fades in and out over time through two animation
 * curves. StartBlur enables the component, and Update steps through the Start, Hold and End
 * states, updating a scale that multiplies SampleStrength. After EndBlur, the end curve plays out
 * and Update then disables the component. DoEffect downsamples the source, runs material pass 0 on
 * it, and feeds that result to pass 1, which draws the full-size source to the destination.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ImageEffectRadialBlur : PostEffectsBase
{
    #region define Curve
    [SerializeField]
    private AnimationCurve _startBlurCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
    [SerializeField]
    private float _startDuration = 1.0f;

    [SerializeField]
    private AnimationCurve _endBlurCurve = new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 0.0f));
    [SerializeField]
    private float _endDuration = 1.0f;
    #endregion

    /// <summary>
    /// _strengthScale is the curve output multiplied into SampleStrength. Each timer counts elapsed
    /// seconds of its own phase, and both StartBlur and EndBlur reset them.
    /// </summary>
    private EffectState _state = EffectState.None;
    private float _startTime = 0.0f;
    private float _endTime = 0.0f;
    private float _strengthScale = 0.0f;

    /// <summary>
    /// 初次模糊时间曲线
    /// </summary>
    public AnimationCurve StartBlurCurve
    {
        get { return _startBlurCurve; }
        set { _startBlurCurve = value; }
    }
    /// <summary>
    /// 初次模糊时间段
    /// </summary>
    public float StartDuration
    {
        get { return _startDuration; }
        set { _startDuration = value; }
    }
    /// <summary>
    /// 结束模糊时间曲线
    /// </summary>
    public AnimationCurve EndBlurCurve
    {
        get { return _endBlurCurve; }
        set { _endBlurCurve = value; }
    }
    /// <summary>
    /// 结束模糊时间段
    /// </summary>
    public float EndDuration
    {
        get { return _endDuration; }
        set { _endDuration = value; }
    }

    /// <summary>
    /// 开始径向模糊
    /// </summary>
    public void StartBlur()
    {
        _startTime = 0.0f;
        _endTime = 0.0f;
        _strengthScale = 0.0f;

        _state = EffectState.Start;
        enabled = true;
    }

    /// <summary>
    /// 结束径向模糊
    /// </summary>
    public void EndBlur()
    {
        _startTime = 0.0f;
        _endTime = 0.0f;
        _strengthScale = 0.0f;

        // The scale drops to 0 here, and the end curve takes over on the following Update. The
        // fade-out therefore starts from the curve's first key, not from the strength reached so
        // far.
        _state = EffectState.End;
    }

    private enum EffectState
    {
        None,
        Start,
        Hold,
        End,
    }

    [Range(0, 1)]
    public float SampleDist = 0.17f;
    [Range(1, 5)]
    public float SampleStrength = 2.09f;

    void Update()
    {
        if (_state == EffectState.Start)
        {
            // Example: with a 1 s duration and 0.25 s frames, the default curve gives 0.25, 0.5,
            // 0.75, 1. The next frame finds the time no longer below the duration and moves to
            // Hold, which keeps the last value. A duration of 0 or less goes straight to Hold with
            // the scale still at 0.
            if (_startTime < _startDuration)
            {
                _startTime += Time.deltaTime;
                _strengthScale = _startBlurCurve.Evaluate(Mathf.Clamp01(_startTime / _startDuration));
            }
            else
            {
                _state = EffectState.Hold;
            }
        }

        if (_state == EffectState.End)
        {
            if (_endTime < _endDuration)
            {
                _endTime += Time.deltaTime;
                _strengthScale = _endBlurCurve.Evaluate(Mathf.Clamp01(_endTime / _endDuration));
            }
            else
            {
                _state = EffectState.None;
                // Disabling the component stops Update until StartBlur enables it again.
                enabled = false;
            }
        }
    }

    public Shader RadiaBlurShader;
    private Material RadiaBlurMateril = null;

    public override bool CheckResources()
    {
        CheckSupport(false);

        RadiaBlurMateril = CheckShaderAndCreateMaterial(RadiaBlurShader, RadiaBlurMateril);

        if (!isSupported)
            ReportAutoDisable();
        return isSupported;
    }

    public int nScale = 8;
    public override void DoEffect(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        if (CheckResources() == false)
        {
            Graphics.Blit(sourceTexture, destTexture);
            return;
        }
        // A zero SampleDist or SampleStrength copies the source straight through. A zero
        // _strengthScale does not, and still runs both passes.
        if ((SampleDist != 0.0f) && (SampleStrength != 0.0f) && (null != RadiaBlurMateril))
        {
            // Integer division scales the resolution down; for example, 1920x1080 with nScale 8
            // gives 240x135. An nScale of 0 throws DivideByZeroException.
            int tw = sourceTexture.width / nScale;
            int th = sourceTexture.height / nScale;
            RadiaBlurMateril.SetFloat("_BlurWidth", SampleDist);
            RadiaBlurMateril.SetFloat("_SampleStrength", SampleStrength * _strengthScale);

            //使用 目标纹理 进行缩放处理
            RenderTexture tempTx1 = RenderTexture.GetTemporary(tw, th, 0, RenderTextureFormat.Default);
            tempTx1.filterMode = FilterMode.Bilinear;
            Graphics.Blit(sourceTexture, tempTx1);

            RenderTexture tempTx = RenderTexture.GetTemporary(tw, th, 0, RenderTextureFormat.Default);
            tempTx.filterMode = FilterMode.Bilinear;
            Graphics.Blit(tempTx1, tempTx, RadiaBlurMateril, 0);

            // The pass 0 result must be bound as _BlurTex before pass 1. Both temporaries are
            // released only after the final Blit has read them.
            RadiaBlurMateril.SetTexture("_BlurTex", tempTx);
            Graphics.Blit(sourceTexture, destTexture, RadiaBlurMateril, 1);
            RenderTexture.ReleaseTemporary(tempTx1);
            RenderTexture.ReleaseTemporary(tempTx);
        }
        else
        {
            Graphics.Blit(sourceTexture, destTexture);
        }

    }

}
