/*
 * Animates one toggle in a role list. When its UIToggle changes, Toggle plays the two UIPlayTween
 * components forward or back, sets the label size and panel depth, and flips state. FixedUpdate
 * then slides the panel's clip region between the off and on rectangles while keeping the panel at
 * the parent's position.
 */
using UnityEngine;
using Glow11;
public class UIRoleSelectTween : MonoBehaviour
{
    public int ToggleNum = -1;
    private float Cursor;
    public UIPanel Panel;
    public float Duration = .08f;
    private Transform Offset;
    public UISprite SpriteDriverHead = null;
    
    //任何改为开启或者关闭（开启状态//关闭状态
    private bool state = false;
    private UIToggle toggle;
    private UIPlayTween[] playTween;
    private UILabel lblName;
    /// <summary>
    /// NGUI clip regions given as center x, center y, width and height: opening grows the height
    /// from 84 to 240 and moves the center up from -1 to 28.
    /// </summary>
    private Vector4 on = new Vector4(-20, 28, 390, 240);
    private Vector4 off = new Vector4(-20, -1, 390, 84);

    private CharacterGenerate characterBg = null;
    private bool inited = false;
    void Awake()
    {
        Offset = transform.parent;
        // At least two UIPlayTween components must be on this object, since Toggle indexes 0 and
        // 1.
        playTween = GetComponents<UIPlayTween>();
        toggle = GetComponent<UIToggle>();
        lblName = transform.FindChild("LabelName").GetComponent<UILabel>();
        EventDelegate.Add(toggle.onChange, Toggle);
        SpriteDriverHead.MakePixelPerfect();
    }

    /// <summary>
    /// 持续刷新UI面板位置
    /// </summary>
    void FixedUpdate()
    {
        Panel.transform.position = Offset.position;
        if ((state && Cursor >= Duration) || (!state && Cursor <= 0))
            return;
        // Example: with Duration 0.08 and a 0.02 fixed step, the clip takes four steps each way.
        // Lerp clamps its factor, so overshooting Duration has no effect on the region.
        Cursor += state ? Time.deltaTime : -Time.fixedDeltaTime;
        Panel.baseClipRegion = Vector4.Lerp(off, on, Cursor / Duration);
    }

    /// <summary>
    /// 开启/关闭
    /// </summary>
    public void Toggle()
    {
        if (!toggle.value)
        {
            playTween[0].Play(false);
            playTween[1].Play(false);
            state = false;
            Panel.depth = 2;
            lblName.fontSize = 32;
        }
        else
        {
            playTween[0].Play(true);
            playTween[1].Play(true);
            OnClick();
        }

        inited = true;
    }

    /// <summary>
    /// 选中
    /// </summary>
    private void OnClick()
    {
        state = true;
        lblName.fontSize = 38;
        Panel.depth = 3;
    }

    public void SetModeVisable(Transform anchorModel, bool val)
    {
        if (characterBg != null)
        {
            characterBg.BaseObjectInstance.transform.parent = anchorModel;
            characterBg.BaseObjectInstance.transform.localPosition = Vector3.zero;
            characterBg.BaseObjectInstance.transform.localScale = Vector3.one;
            characterBg.BaseObjectInstance.transform.localEulerAngles = Vector3.zero;
            characterBg.BaseObjectInstance.SetActive(val);
        }
        else
        {
        }
    }
}
