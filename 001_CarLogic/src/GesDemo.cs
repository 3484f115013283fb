/*
 * Debug panel that chooses the demo's input scheme. Three buttons store a gesture type in
 * DemoSettings.GesType, and four buttons set the control type in GlobalData's game settings. The
 * controls sit inside a scroll view whose position is carried from frame to frame.
 */
using UnityEngine;
using CarLogic;
using Glow11;
using CarRaceGlobal;

public class GesDemo : DemoBase
{       
    public GesDemo(AbstractView v)
        : base(v)
    { }
    /// <summary>
    /// Scroll position, kept across GUI passes so the view does not jump back to the top.
    /// </summary>
    Vector2 sc;
    protected override void drawMenu()
    {
        base.drawMenu();

        GUILayout.Box("                                 操作类型");
        sc = GUILayout.BeginScrollView(sc);
        
        GUILayout.Box("1:左下右上时,就是漂移");
        if (GUILayout.Button("A"))
        {
            // The buttons set gesture types 0, 2 and 3; none of them sets 1.
            DemoSettings.GesType = 0;
        }   
     
        
        GUILayout.Box("2:左右点击移动，左右滑动漂移");        
        if (GUILayout.Button("C"))
        {
            DemoSettings.GesType = 2;
        }   
      
        GUILayout.Box("3:向右滑动,点击左边漂移");
        if (GUILayout.Button("D"))
        {
            DemoSettings.GesType = 3;
        }

        if (GUILayout.Button("TouchType"))
        {
            Singleton<GlobalData>.Instance.GameSettings.controlType = ControlType.TOUCH_LEFT_OR_RIGHT;
        }

        if (GUILayout.Button("LeftHand"))
        {
            Singleton<GlobalData>.Instance.GameSettings.controlType = ControlType.FLIP_HANDED;
        }

        if (GUILayout.Button("RightHand"))
        {
            Singleton<GlobalData>.Instance.GameSettings.controlType = ControlType.FLIP_RIGHT_HANDED;
        }


        if (GUILayout.Button("TwoSides"))
        {
            Singleton<GlobalData>.Instance.GameSettings.controlType = ControlType.TOUCH_TWO_SIDES;
        }
     
      
        GUILayout.EndScrollView();
    }

}
