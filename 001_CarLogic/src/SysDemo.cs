/*
 * Debug panel with three buttons: reload the current scene, switch to the "ServerChoose" scene, or
 * quit. Before changing scenes it destroys the current camera controller's object, and after
 * requesting the load it destroys the hosting view's object.
 */
using UnityEngine;

public class SysDemo : DemoBase
{
    public SysDemo(AbstractView v)
        : base(v)
    { }


    protected override void drawMenu()
    {
        base.drawMenu();
        if (GUILayout.Button("Reload", GUILayout.MinHeight(80)))
        {
            if (CameraController.Current != null)
            {
                GameObject.Destroy(CameraController.Current.gameObject);
            }
            Application.LoadLevel(Application.loadedLevel);
            if (view != null)
            {
                GameObject.Destroy(view.gameObject);
            }
        }


        if (GUILayout.Button("ServerChoose", GUILayout.MinHeight(80)))
        {
            if (CameraController.Current != null)
            {
                GameObject.Destroy(CameraController.Current.gameObject);
            }
            Application.LoadLevel("ServerChoose");
            if (view != null)
            {
                GameObject.Destroy(view.gameObject);
            }
        }


        if (GUILayout.Button("Quit", GUILayout.MinHeight(80)))
        {
            Application.Quit();
        }

    }

    /// <summary>
    /// Does nothing beyond the base no-op, so a blocked SysDemo draws nothing.
    /// </summary>
    public override void onBlock()
    {
        base.onBlock();
    }


}
