/*
 * On its first frame, shrinks the object's scale when the screen's long-to-short side ratio is
 * below 16:9, then disables itself. For example, 4:3 gives 1.333 / 1.778 = 0.75 of the starting
 * scale.
 */
using UnityEngine;

[AddComponentMenu("UIHandler/Tools/UI Adjust Tool")]
public class UIAdjuster : MonoBehaviour
{
    private float FixedScale = 16f / 9f;
    private Vector3 normalScale = Vector3.one;

    void Start()
    {
        normalScale = this.transform.localScale;
    }

    void Update()
    {
        float max = Mathf.Max(Screen.width, Screen.height);
        float min = Mathf.Min(Screen.width, Screen.height);

        float scale = max / min;
        if (scale < FixedScale)
        {
            transform.localScale = (scale / FixedScale) * normalScale;
        }
        else
        {
            transform.localScale = normalScale;
        }
        this.enabled = false;
    }
}
