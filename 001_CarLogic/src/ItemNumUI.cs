/*
 * Shows an item counter such as "2/3" with an item icon on the race camera's UI. Init stores the
 * practice section, loads the prefab only if the speed-race UI already exists, and then takes the
 * item-count event so later counts redraw the label. The label stays null until the asynchronous
 * load finishes, so counts that arrive before then are dropped. OnDestroy releases the loaded
 * object and clears the event.
 */
using UnityEngine;

/// <summary>
/// 道具数量UI
/// </summary>
public class ItemNumUI
{
    BaseGenerate go;
    UIHandler mainHandler;
    UILabel Label_itemNum;
    UISprite Sprite_item;
    int section;

    int count = 3;
    int numItem = 3;

    public void Init(int section, int count = 3)
    {
        this.section = section;
        this.count = count;
        ChildMenu();

        ThroughAction.Instance.onReceiveItemNum -= UpdateUI;
        // Plain assignment, not +=, replaces any other listener on this event, so only this
        // instance receives counts.
        ThroughAction.Instance.onReceiveItemNum = UpdateUI;
    }

    public void OnDestroy()
    {
        if (go != null)
            go.OnDestory();
        Label_itemNum = null;
        go = null;
        ThroughAction.Instance.onReceiveItemNum -= UpdateUI;
        ThroughAction.Instance.onReceiveItemNum = null;
        if (mainHandler != null)
            mainHandler = null;
    }

    void ChildMenu()
    {
        D.LogWarning("*************** + ItemNumUI");

        string prefabPath = "Custom/ThroughCheckPoint/Prefab/Child/ItemNumUI";
        if (GameObject.Find("SpeedRaceUI(Clone)") != null)
        {
            Singleton<ResourcesManager>.Instance.CreatBase(prefabPath, (b, o) =>
            {
                mainHandler = new UIHandler(true);
                go = b;

                Transform SpeedRaceUI = GameObject.Find("SpeedRaceUI(Clone)").transform;
                Transform raceCamera = SpeedRaceUI.FindChild("RaceCamera").transform;
                b.BaseObjectInstance.transform.parent = raceCamera;
                b.BaseObjectInstance.transform.localScale = new Vector3(1, 1, 1);
                GetGameObject();  //获取游戏物体
            });
        }
    }

    void GetGameObject()
    {
        string imageName = string.Empty;

        // The section picks both the total after the slash and the icon; any other section keeps
        // the current total of 3 and an empty sprite name.
        switch ((Through_SkillPractice)section)
        {
            case Through_SkillPractice.SkillPractice_Defense:
                numItem = 3;
                imageName = "daoju-dun";
                break;
            case Through_SkillPractice.SkillPractice_Drift:
                numItem = 1;
                imageName = "daoju-danqi";
                break;
            case Through_SkillPractice.SkillPractice_WaterBomb:
                numItem = 3;
                imageName = "daoju-shuipao";
                break;
        }

        Label_itemNum = mainHandler.GetScriptByName<UIMessageSender>("Label_itemNum").GetComponent<UILabel>();

        Label_itemNum.text = "0/" + numItem;
        Sprite_item = mainHandler.GetWidgetByName<UISprite>("Sprite_daoju");
        Sprite_item.spriteName = imageName;
        Sprite_item.MakePixelPerfect();
    }

    public void UpdateUI(int curCount)
    {
        if (Label_itemNum != null)
        {
            D.LogWarning(" %%%%%% + curCount" + curCount);
            // Example: in the drift section numItem is 1, so a count of 1 shows "1/1".
            Label_itemNum.text = curCount + "/" + numItem;
        }
    }
}
