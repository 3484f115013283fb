// Stand-in for iTween: a tween is a component on its target that moves it over its time on Update, plus iTween's path interpolation.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeOutExpo,
        easeInOutSine,
        linear,
    }

    Action<float> apply;
    float time = 1, elapsed;
    EaseType easeType = EaseType.easeOutExpo;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        Vector3 from = local ? t.localPosition : t.position, to = (Vector3)args["position"];
        Launch(target, args, f =>
        {
            Vector3 v = from + (to - from) * f;
            if (local) t.localPosition = v; else t.position = v;
        });
    }

    // Turns the target to the given angles at once, then back to where it was.
    public static void RotateFrom(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        Vector3 to = local ? t.localEulerAngles : t.eulerAngles, from = (Vector3)args["rotation"];
        Launch(target, args, f =>
        {
            Vector3 v = from + (to - from) * f;
            if (local) t.localEulerAngles = v; else t.eulerAngles = v;
        });
    }

    static void Launch(GameObject target, Hashtable args, Action<float> apply)
    {
        var tween = target.AddComponent<iTween>();
        tween.apply = apply;
        if (args.ContainsKey("time")) tween.time = Convert.ToSingle(args["time"]);
        if (args.ContainsKey("easetype")) tween.easeType = args["easetype"] is EaseType ? (EaseType)args["easetype"] : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString());
        apply(0);
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>())
        {
            Destroy(tween);
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float p = time <= 0 ? 1 : Math.Min(1, elapsed / time);
        switch (easeType)
        {
            case EaseType.linear: apply(p); break;
            case EaseType.easeInOutSine: apply(-0.5f * ((float)Math.Cos(Math.PI * p) - 1)); break;
            default: apply(p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p)); break;
        }
        if (p >= 1) Destroy(this);
    }

    // Catmull-Rom point at percent along the path, with one control point added past each end.
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        var v = new Vector3[path.Length + 2];
        Array.Copy(path, 0, v, 1, path.Length);
        int last = v.Length - 1;
        v[0] = v[1] + (v[1] - v[2]);
        v[last] = v[last - 1] + (v[last - 1] - v[last - 2]);
        if (v[1] == v[last - 1])
        {
            v[0] = v[last - 2];
            v[last] = v[2];
        }
        int sections = v.Length - 3;
        int i = (int)Math.Min(Math.Floor(percent * sections), sections - 1);
        float u = percent * sections - i;
        Vector3 a = v[i], b = v[i + 1], c = v[i + 2], d = v[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
}

// Stand-in for iTween's path component: registers its named node list when enabled.
public class iTweenPath : MonoBehaviour
{
    public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    void OnEnable()
    {
        paths[pathName.ToLower()] = this;
    }

    public static Vector3[] GetPath(string requestedName)
    {
        iTweenPath path;
        if (paths.TryGetValue(requestedName.ToLower(), out path))
        {
            return path.nodes.ToArray();
        }
        Debug.Log("No path with that name exists! Are you sure you wrote it correctly?");
        return null;
    }
}
