/*
 * Recolors a list of widgets from one of two parallel color lists whenever the sibling UIToggle
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Toggle Controlled WidgetColor")]
public class UIToggleControlledWidgetColor : MonoBehaviour
{
    public List<UIWidget> list;
    public List<Color> normalColor;
    public List<Color> activeColor;

    void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, Toggle);
    }

    public void Toggle()
    {
        bool isActive = UIToggle.current.value;

        // A disabled component ignores changes but stays registered.
        if (enabled)
        {
            List<Color> lstcolor = (isActive ? activeColor : normalColor);

            // Index-aligned: each color list needs at least as many entries as list.
            for (int i = 0, imax = list.Count; i < imax; i++)
            {
                list[i].color = lstcolor[i];
            }
        }
    }
}
