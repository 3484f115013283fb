/*
 * Edit dialog for one quick-chat phrase. createQuickModify loads the prefab asynchronously,
 * instantiates it and fills in the id, the current text, the scene and a success callback.
 * onSubmit trims the input and shortens it to the configured limit. onModify saves a non-empty
 * phrase through ChatQuickManager, runs the callback, and closes with a tween in every case.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class UIChatQuickModify : UIBase
{
    public UIInput inputQuick;
    public UIPlayTween tweenClose;

    public SceneId sceneId;
    public bool isCouple;
    public int quickId;
    public string quickString;

    public Action addQuickSuccess;

    public static string GetPath()
    {
        return "ResUIPrefabs/ChatWindow/ChatQuickModify";
    }

    public static void createQuickModify(SceneId sceneId, int quickId, string quickString, Action addQuickSuccess)
    {
        // The fields are set in the load callback, after instantiation, so they are not available
        // until the prefab has loaded.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(GetPath(), (GameObject obj, object data) =>
        {
            GameObject newObj = UnityEngine.Object.Instantiate(obj) as GameObject;
            UIChatQuickModify comp = newObj.GetComponent<UIChatQuickModify>();
            comp.quickId = quickId;
            comp.quickString = quickString;
            comp.addQuickSuccess = addQuickSuccess;
            comp.inputQuick.value = quickString;
            comp.sceneId = sceneId;
            newObj.transform.localScale = Vector3.one;
        }, null, false, false);
    }

    public override void OnInit()
    {
        base.OnInit();
        CarRaceUIStyle.SetKeyboardType(inputQuick);
        inputQuick.defaultText = Singleton<UIText>.Instance.GetTextValue("Chat_QuickEditDefault");
    }

    public void onClose()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// The trimmed input must be non-empty to save. It is saved as a one-entry dictionary, so only
    /// this id changes. Empty input shows a failure toast, and the dialog closes either way.
    /// </summary>
    public void onModify()
    {
        inputQuick.value = inputQuick.value.TrimEx();
        D.Log(inputQuick.value);

        if (inputQuick.value != string.Empty)
        {
            Dictionary<int, string> tmpDic = new Dictionary<int, string>();
            tmpDic.Add(quickId, inputQuick.value);
            ChatQuickManager.GetInstance().SaveQuickData(sceneId, tmpDic);

            if (addQuickSuccess != null)
            {
                addQuickSuccess();
            }
        }
        else
        {
            Toast.MakeKeyText("Guild_ModifyFailure");
        }
        close();
    }

    public void onSubmit()
    {
        // Unchanged text is left as it is. Changed text is trimmed, and if its GetStringLenght
        // value is over QuickMaxMun it is cut to the same fraction of its characters. For example,
        // a limit of 20 and 15 characters measuring 30 gives 20/30*15 = 10 characters kept.
        if (!inputQuick.value.Equals(quickString))
        {
            inputQuick.value = inputQuick.value.TrimEx();
            if (inputQuick.value.GetStringLenght() > GlobalConfig.QuickMaxMun)
            {
                //计算最大夫字符个数
                int max = (int)((GlobalConfig.QuickMaxMun * 1.0f / (inputQuick.value.GetStringLenght() * 1.0f)) * inputQuick.value.Length);
                //截取 
                inputQuick.value = inputQuick.value.Substring(0, max);

            }
        }
    }

    /// <summary>
    /// Closing plays the close tween instead of destroying the object directly.
    /// </summary>
    void close()
    {
        tweenClose.Play(true);
    }
}
