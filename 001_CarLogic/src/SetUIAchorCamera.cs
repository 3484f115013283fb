using UnityEngine;

/// <summary>
/// 设置 UIAnchor 绑定的摄像机为 UIRoot下对应名字的摄像机，在 Start() 方法时进行初始化，相对其他代码比较优先
/// </summary>
public class SetUIAchorCamera : MonoBehaviour
{
    /// <summary>
    /// Each missing piece (anchor component or the UIRoot camera) makes the method return quietly,
    /// leaving the anchor's camera as it was.
    /// </summary>
    void Start ()
    {
        if (null == this.gameObject)
        {
            return;
        }

        if (null == this.gameObject.GetComponent<UIAnchor>())
        {
            return;
        }

        if (null == Utils.GetUICamera ("UIRoot"))
        {
            return;
        }

        this.gameObject.GetComponent<UIAnchor> ().uiCamera = Utils.GetUICamera ("UIRoot").GetComponent<Camera> ();
    }

    // Update is called once per frame
    void Update ()
    {
	
    }
}
