/*
 * Lists the SceneId names in a grid and sends a clicked scene to SceneManager in one of three
 * modes picked by toggles, or pops the current scene. Names and grid size are computed in
 * OnActive.
 */
using System;
using UnityEngine;

public class CommandScenes : CommandBase
{
    Vector2 pos = UnityEngine.Vector2.zero;
    int index = -1;
    string[] strScenes;
    public CommandScenes()
    {

    }

    Type sceneIdType = typeof(SceneId);

    public override string CommandName()
    {
        return "场景";
    }

    /// <summary>
    /// 用于适配屏幕的网格整体
    /// </summary>
    static int s_GridColumns = 1;

    static GUILayoutOption s_CellWidth;
    static GUILayoutOption s_CellHeight;

    public override void OnActive(bool val)
    {
        base.OnActive(val);

        strScenes = Enum.GetNames(typeof(SceneId));

        float cellSize = Screen.width * 0.2f;
        // Fits cells a fifth of the screen wide into the pane: 1632 / 384 gives 4 columns.
        s_GridColumns = Mathf.FloorToInt(Width / cellSize);

        s_CellWidth = GUILayout.Width(cellSize * s_GridColumns);
        s_CellHeight = GUILayout.Height(Screen.height * 0.1f * strScenes.Length / s_GridColumns);
    }

    /// <summary>
    /// Holds one of 1, 2 or 4. flag &gt;&gt; k == 1 is true only for the set bit k: for 2,
    /// 2&gt;&gt;0 is 2, 2&gt;&gt;1 is 1, 2&gt;&gt;2 is 0.
    /// </summary>
    int flag = 1;

    public override void OnDraw()
    {
        pos = GUILayout.BeginScrollView(pos, GUILayout.Width(Width), GUILayout.Height(Height/2));
        
        // Passing -1 every frame keeps nothing selected, so the result is the index clicked this
        // frame, or -1.
        int nseletedIndex = GUILayout.SelectionGrid(-1, strScenes, s_GridColumns, s_CellWidth, s_CellHeight);

        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();

        // Clicking the ticked toggle leaves flag unchanged, so the three act as a radio group.
        bool bret = GUILayout.Toggle(flag >> 0 == 1, "AutoPushScene");
        if (bret)
        {
            flag = 1;
        }
        bret = GUILayout.Toggle(flag >> 1 == 1, "PushScene");
        if (bret)
        {
            flag = 2;
        }
        bret = GUILayout.Toggle(flag >> 2 == 1, "ReplaceScene");
        if (bret)
        {
            flag = 4;
        }

        if (GUILayout.Button("PopScene"))
        {
            Singleton<SceneManager>.Instance.PopScene();
        }
        GUILayout.EndHorizontal();

        if (nseletedIndex > 0)
        {
            SceneId id = (SceneId)Enum.Parse(sceneIdType, strScenes[nseletedIndex]);
            if (flag >> 0 == 1)
            {
                Singleton<SceneManager>.Instance.AutoPush(id);
            }
            else if (flag >> 1 == 1)
            {
                Singleton<SceneManager>.Instance.PushScene(id, 0);
            }
            else if (flag >> 2 == 1)
            {
                Singleton<SceneManager>.Instance.ReplaceScene(id, 0);
            }
        }
    }
}
