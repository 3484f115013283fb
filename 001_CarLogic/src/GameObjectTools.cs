/*
 * Extension helpers for Unity GameObject and Transform: null-tolerant activity checks, depth-first
 * walks over a subtree or up the ancestor chain, slash-joined path building, reparenting with
 * layer propagation, bulk enabling of animators, renderers and children, transform resets,
 * component copying by reflection, and creation of objects kept across scene loads. Most
 * GameObject overloads forward to the Transform overload, or the reverse, so each behaviour lives
 * in one body. For_Each and For_Each_Parent are the shared walkers: SetLayer uses the subtree walk
 * and the DontDestroyOnLoad extension uses the ancestor walk. Most methods return early on a null
 * target instead of throwing.
 */
using UnityEngine;
using System;
public static class GameObjectTools
{
    public static bool GetActive(this GameObject target)
    {
        // A null target reports inactive instead of throwing; otherwise the check is delegated to
        // NGUITools.
        if (target == null) return false;
        return NGUITools.GetActive(target);
    }
    public static bool GetActive(this Transform target)
    {
        if (target == null) return false;
        return target.gameObject.GetActive();
    }
    // 包含child
    public static void For_Each(this Transform target, Action<Transform> callback)
    {
        // Pre-order depth-first walk: the callback sees target first, then each child's whole
        // subtree in child-index order. A null callback still walks but does nothing.
        if (target == null) return;
        if (callback != null) callback(target);
        // childCount is read once before the loop, so it reflects the child list as it was when
        // this level started.
        int listCount = target.childCount;
        for (int i = 0; i < listCount; i++)
        {
            var child = target.GetChild(i);
            For_Each(child, callback);
        }
    }
    public static void For_Each(this GameObject target, Action<Transform> callback)
    {
        if (target == null) return;
        var root = target.transform;
        For_Each(root, callback);
    }
    // 包含parent
    public static void For_Each_Parent(this Transform target, Action<Transform> callback)
    {
        // Calls the callback on target itself and then on each ancestor up to the scene root; the
        // loop ends when parent becomes null.
        if (target == null) return;
        for (Transform trans = target; trans != null; trans = trans.transform.parent)
        {
            if (callback != null) callback(trans);
        }
    }
    public static void For_Each_Parent(this GameObject target, Action<Transform> callback)
    {
        if (target == null) return;
        var root = target.transform;
        For_Each_Parent(root, callback);
    }
    // 指定节点开始查找路径
    public static string NodePathUtilName(this GameObject target, string nodeName, char split = '/')
    {
        // A null target yields an empty string here, whereas a missing named ancestor yields null.
        if (target == null) return string.Empty;
        return NodePathUtilName(target.transform, nodeName, split);
    }
    /// <summary>
    /// Builds the path from target up to, but not including, the nearest ancestor whose name equals
    /// nodeName; target's own name is never compared. Example: for Root/UI/Panel/Button with
    /// nodeName "UI", the loop prepends Panel, stops at UI and returns "Panel/Button". If no
    /// ancestor has that name the walk runs off the root and null is returned.
    /// </summary>
    public static string NodePathUtilName(this Transform target, string nodeName, char split = '/')
    {
        if (target == null) return string.Empty;
        string path = target.name;
        Transform parent = target.parent;
        while (parent != null && parent.name != nodeName)
        {
            path = parent.name + split + path;
            parent = parent.parent;
        }
        if (parent == null || parent.name != nodeName)
        {
            return null;
        }
        return path;
    }
    /// <summary>
    /// Here parent defaults to null, which yields the full path from the scene root.
    /// </summary>
    public static string NodePathUtilParent(this GameObject target, Transform parent = null, char split = '/')
    {
        if (target == null) return null;
        return NodePathUtilParent(target.transform, parent, split);
    }
    /// <summary>
    /// Like NodePathUtilName but stops at a specific Transform reference. With parent null the loop
    /// runs to the scene root and the final check passes, so the result includes the root name,
    /// e.g. "Root/A/B". If parent is the direct parent the result is just target's name; if parent
    /// is not an ancestor the result is null.
    /// </summary>
    public static string NodePathUtilParent(this Transform target, Transform parent, char split = '/')
    {
        if (target == null) return null;
        string path = target.name;
        Transform _parent = target.parent;
        while (_parent != null && _parent != parent)
        {
            path = _parent.name + split + path;
            _parent = _parent.parent;
        }
        if (_parent != parent)
        {
            return null;
        }
        return path;
    }
    // 设置父亲节点
    // sameLayer:相同Layer关系, 是否设置为同Layer
    public static void SetParentNode(this GameObject target, Transform parent, bool sameLayer = true)
    {
        // Forwards to the Transform overload; a null parent moves target to the scene root.
        if (target == null) return;
        var transform = target.transform;
        var parentTransform = parent;
        transform.SetParentNode(parentTransform, sameLayer);
    }
    public static void SetParentNode(this GameObject target, GameObject parent, bool sameLayer = true)
    {
        if (target == null) return;
        var transform = target.transform;
        Transform parentTransform = null;
        if (parent != null)
        {
            parentTransform = parent.transform;
        }
        transform.SetParentNode(parentTransform, sameLayer);
    }
    /// <summary>
    /// Assigning Transform.parent keeps the world pose, so local values are recomputed against the
    /// new parent. A null parent moves target to the scene root and leaves its layer untouched.
    /// </summary>
    public static void SetParentNode(this Transform target, Transform parent, bool sameLayer = true)
    {
        if (target == null) return;
        target.parent = parent;
        if (parent != null && sameLayer)
        {
            // With sameLayer, the parent's layer is pushed onto target and every descendant
            // through the recursive SetLayer.
            int layer = parent.gameObject.layer;
            target.SetLayer(layer, true);
        }
    }
    public static void SetParentNode(this Transform target, GameObject parent, bool sameLayer = true)
    {
        if (target == null) return;
        Transform parentTransform = null;
        if (parent != null)
        {
            parentTransform = parent.transform;
        }
        target.SetParentNode(parentTransform, sameLayer);
    }
    // Layer
    public static void SetLayer(this GameObject target, int layer, bool recursivity = false)
    {
        // target's own layer is set first; the recursive walk then revisits target along with all
        // descendants, so the whole subtree ends up on one layer.
        if (target == null) return;
        target.layer = layer;
        if (recursivity)
        {
            target.For_Each(delegate (Transform temp)
            {
                temp.gameObject.layer = layer;
            });
        }
    }
    public static void SetLayer(this Transform target, int layer, bool recursivity = false)
    {
        if (target == null) return;
        target.gameObject.SetLayer(layer, recursivity);
    }
    public static void SetLayer(this GameObject target, string layer, bool recursivity = false)
    {
        if (target == null) return;
        // LayerMask.NameToLayer returns -1 for an unknown name, and that value is passed on
        // unchanged.
        int _layer = LayerMask.NameToLayer(layer);
        target.SetLayer(_layer, recursivity);
    }
    public static void SetLayer(this Transform target, string layer, bool recursivity = false)
    {
        if (target == null) return;
        target.gameObject.SetLayer(layer, recursivity);
    }
    // 2D扩展
    // MACD - 左下点
    public static Vector2 LeftBottom(this Rect rect)
    {
        // Corner with the smallest x and y of the rect.
        return new Vector2 { x = rect.xMin, y = rect.yMin };
    }
    // MACD - 右上点
    public static Vector2 RightTop(this Rect rect)
    {
        // Corner with the largest x and y of the rect.
        return new Vector2 { x = rect.xMax, y = rect.yMax };
    }
    /// <summary>
    /// Touches direct children only, not deeper descendants; cb acts as a filter, and when it is
    /// null every direct child gets val.
    /// </summary>
    public static void SetActiveChild(this GameObject target, bool val, Func<GameObject, bool> cb = null)
    {
        var root = target.transform;
        for (int i = 0, max = root.childCount; i < max; i++)
        {
            var child = root.GetChild(i);
            if (cb == null || cb.Invoke(child.gameObject))
            {
                child.gameObject.SetActive(val);
            }
        }
    }
    public static void SetActiveChild(this Transform target, bool val, Func<GameObject, bool> cb = null)
    {
        if (target == null) return;
        target.gameObject.SetActiveChild(val, cb);
    }
    public static void SetAnimatorEnable(this Transform target, bool val)
    {
        if (target == null) return;
        target.gameObject.SetAnimatorEnable(val);
    }
    public static void SetAnimatorEnable(this GameObject target, bool val)
    {
        if (target == null) return;
        // The true argument includes animators on inactive objects, and the search covers target
        // itself as well as its descendants.
        Animator[] animators = target.GetComponentsInChildren<Animator>(true);
        for (int i = 0, max = animators.Length; i < max; i++)
        {
            animators[i].enabled = val;
        }
    }
    public static void SetRenderEnable(this Transform target, bool val)
    {
        if (target == null) return;
        target.gameObject.SetRenderEnable(val);
    }
    public static void SetRenderEnable(this GameObject target, bool val)
    {
        if (target == null) return;
        // Same walk as SetAnimatorEnable, covering every Renderer type in the subtree, inactive
        // objects included.
        Renderer[] renderers = target.GetComponentsInChildren<Renderer>(true);
        for (int i = 0, max = renderers.Length; i < max; i++)
        {
            renderers[i].enabled = val;
        }
    }

    // 单位化参数
    public static void Identity(this Transform target)
    {
        // Resets only local values, so afterwards the world pose equals the parent's.
        if (target == null) return;
        target.localPosition = Vector3.zero;
        target.localRotation = Quaternion.identity;
        target.localScale = Vector3.one;
    }
    public static void Identity(this GameObject target)
    {
        if (target == null) return;
        target.transform.Identity();
    }
    // DDOL
    // 创建一个全局的GameObject,  同一类型的父节点挂到同一个GameObject上
    public static GameObject GenerateGlobalGameObject(string name)
    {
        // A new GameObject already has a Transform, so the generic call returns that one without
        // adding a component.
        Transform root = GenerateGlobalGameObject<Transform>(name);
        return root.gameObject;
    }
    /// <summary>
    /// Each call creates a brand-new root object; nothing is looked up or reused by name. An empty
    /// name falls back to "_GlobalGameObject_" plus the component type name. The object is marked
    /// to survive scene loads, and an existing component of type T is returned before one is added.
    /// </summary>
    public static T GenerateGlobalGameObject<T>(string name = "") where T : Component
    {
        var go = new GameObject();
        if (string.IsNullOrEmpty(name))
            go.name = "_GlobalGameObject_" + typeof(T).Name;
        else
            go.name = name;
        UnityEngine.Object.DontDestroyOnLoad(go);
        var com = go.GetComponent<T>();
        if (com == null)
        {
            com = go.AddComponent<T>();
        }
        return com;
    }
    // GameObject节点
    // includeParent为true的话, 子节点和父节点都会生效, 但是非Active的节点设置不会生效, 否则抛异常
    public static void DontDestroyOnLoad(this GameObject target, bool includeParent = false)
    {
        if (target == null) return;
        // With includeParent, DontDestroyOnLoad is called on target and then on each ancestor up
        // to the root via For_Each_Parent; otherwise only target is marked.
        if (includeParent)
        {
            target.For_Each_Parent(delegate (Transform temp)
            {
                GameObject.DontDestroyOnLoad(temp.gameObject);
            });
        }
        else
        {
            GameObject.DontDestroyOnLoad(target);
        }
    }
    public static void EquiLocalScale(this GameObject target, float val)
    {
        if (target == null) return;
        target.transform.EquiLocalScale(val);
    }
    public static void EquiLocalScale(this Transform target, float val)
    {
        if (target == null) return;
        // Sets the same factor on all three axes, replacing any non-uniform scale.
        target.localScale = new Vector3(val, val, val);
    }

    /// <summary>
    /// Copies state from original onto destination, reusing a component of the same runtime type
    /// when present and adding one otherwise; the runtime type of original, not T, decides which
    /// component is used.
    /// </summary>
    public static T CopyFromComponent<T>(this GameObject destination, T original) where T : Component
    {
        var type = original.GetType();
        var newComp = destination.GetComponent(type) as T;
        if (!newComp)
        {
            newComp = destination.AddComponent(type) as T;
        }

        // Copied fields can be restricted with BindingFlags
        var contextFields = type.GetFields();
        foreach (var contextField in contextFields)
        {
            // 只操作非静态变量
            if (contextField.IsStatic) continue;
            contextField.SetValue(newComp, contextField.GetValue(original));
        }
        var contextProperties = type.GetProperties();
        foreach (var contextPropertie in contextProperties)
        {
            // Only writable public properties are set, and the one called name is left alone so
            // the destination keeps its own name.
            if (!contextPropertie.CanWrite || !contextPropertie.CanWrite || contextPropertie.Name == "name") continue;
            contextPropertie.SetValue(newComp, contextPropertie.GetValue(original, null), null);
        }
        return newComp;
    }

    // true : 包含
    public static bool ContainChild(this Transform target, string name)
    {
        // Matches case-insensitively by substring against direct children only; for example "btn"
        // matches a child called "OkBtn". name must not be null, since ToLower is called on it.
        if (target == null)
            return false;
        name = name.ToLower();
        int childCount = target.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            var child = target.GetChild(i);
            string childName = child.name.ToLower();
            if (childName.Contains(name))
            {
                return true;
            }
        }
        return false;
    }

    public static bool ContainChild(this GameObject target, string name)
    {
        if (target == null)
            return false;
        return target.transform.ContainChild(name);
    }
}
