/*
 * Keeps the attached UILabel's alignment in step with its text: after each text change the label
 * is left-aligned when Wrap returns true, and centered otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class AdjustLabel : MonoBehaviour
{
    UILabel label;

    void Start()
    {
        label = transform.GetComponent<UILabel>();
        // Because the handler is added in Start, text set before Start runs is not realigned until
        // the next change.
        label.onChange += onTextChange;
    }

    void onTextChange()
    {
        string processedText = label.text;
        bool wrapped = label.Wrap(label.text, out processedText);

        if (wrapped)
        {
            if (label.alignment != NGUIText.Alignment.Left)
            {
                label.alignment = NGUIText.Alignment.Left;
            }
        }
        else
        {
            if (label.alignment != NGUIText.Alignment.Center)
            {
                label.alignment = NGUIText.Alignment.Center;
            }
        }
    }
}
