/*
 * Opens the chat window for one player. createPersonWindow loads the prefab at GetPath
 * asynchronously. Once the prefab arrives, it instantiates it and passes the position, player id,
 * zone id and name to its UIChatPersonWindow. If the loaded prefab is null, nothing is opened.
 */
using UnityEngine;

public class ChatPersonWindow
{
    public static string GetPath()
    {
        return "ResUIPrefabs/ChatWindow/ChatPersonWindow";
    }

    public static void createPersonWindow(int playerId, string playerName, int zoneId, Vector3 pos)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(GetPath(), delegate(GameObject obj, object data)
        {
            if (obj != null)
            {
                GameObject target = GameObject.Instantiate(obj);
                UIChatPersonWindow window = target.GetComponent<UIChatPersonWindow>();
                window.SetShow(pos, playerId, zoneId, -1, playerName, false);
                target.transform.localScale = Vector3.one;
            }

        }, null, false, false);
    }
}
