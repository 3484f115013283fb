/*
 * Ties a UI prefab bundle's lifetime to this component by instantiating it by name in Awake and
 * destroying it in OnDestroy.
 */
using UnityEngine;

public class UIPrefabBundleDestroy : MonoBehaviour {
    [SerializeField]
    private string BundleName = string.Empty;

    /// <summary>
    /// A name set after Awake affects only the OnDestroy call.
    /// </summary>
    public void SetBundleName(string BundleName) {
        this.BundleName = BundleName;
    }

    void Awake() {
        UIPrefabAssetBundleLoader.InstantiateUIPrefab(BundleName);
    }

    void OnDestroy() {
        UIPrefabAssetBundleLoader.DestroyUIPrefab(BundleName);
    }
}
