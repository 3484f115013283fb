/*
 * On Awake, consumes the scene prefab held by ResourcesManager once. It instantiates the prefab,
 * moves every child to the scene root, clears the held prefab and destroys this loader.
 */
using UnityEngine;
using CarRaceGlobal;
public class LoadScenePrefab : MonoBehaviour {
    void Awake() {
        if (Singleton<ResourcesManager>.Instance.ScenePrefab != null) {
            var go = Object.Instantiate(Singleton<ResourcesManager>.Instance.ScenePrefab) as GameObject;
            int count = go.transform.childCount;
            for (int i = 0; i < count; ++i) {
                // Always takes child 0, because unparenting a child shifts the rest down; the
                // count is captured before the loop.
                go.transform.GetChild(0).parent = null;
            }
            Singleton<ResourcesManager>.Instance.ScenePrefab = null;
            Destroy(this.gameObject);
        }
    }
}
