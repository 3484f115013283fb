/*
 * Caches each loaded prefab by path, shared by every widget of every subclass, and gives each
 * widget its own clone, created on first show and reused until OnRelease destroys it. Setting
 * Visable to false only hides the clone, and setting it to true again reuses it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial widget shared by the mouse, tween mouse, float and red point: a clone of a cached
/// prefab placed over focus; showing before the prefab has loaded shows it once it arrives.
/// </summary>
public abstract class NewbeeWidget
{
    static Dictionary<string, GameObject> cacheObjects = new Dictionary<string, GameObject>();
    protected GameObject bg = null;
    bool visable = false;

    public Transform focus;
    public Vector3 pos = Vector3.zero;

    protected abstract string PrefabPath { get; }

    protected static void Load(string path, System.Action onLoaded)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, delegate(GameObject obj, object o)
        {
            cacheObjects[path] = obj;
            if (onLoaded != null)
            {
                onLoaded();
            }
        }, null, true, false);
    }

    public void OnRelease()
    {
        if (bg != null)
        {
            GameObject.Destroy(bg);
        }
        bg = null;
        visable = false;
    }

    public bool Visable
    {
        get { return visable; }
        set
        {
            visable = value;
            if (!value)
            {
                if (bg != null)
                {
                    bg.SetActive(false);
                }
            }
            else if (cacheObjects.ContainsKey(PrefabPath))
            {
                Show();
            }
            else
            {
                // The callback checks visable again, so a widget hidden before the load finishes
                // stays hidden.
                Load(PrefabPath, delegate { if (visable) Show(); });
            }
        }
    }

    void Show()
    {
        if (bg == null)
        {
            bg = GameObject.Instantiate(cacheObjects[PrefabPath]) as GameObject;
        }
        bg.SetActive(true);
        // Parent, position and scale are set on every show, so a focus changed since the last show
        // takes effect.
        bg.transform.parent = focus;
        bg.transform.localPosition = pos;
        bg.transform.localScale = Vector3.one;
        OnShow();
    }

    protected virtual void OnShow() { }
}
