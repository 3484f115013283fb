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

    // The point at percent (0 to 1) along a Catmull-Rom curve through the nodes, each span between two nodes an equal share.
    // An end span leans on its end node's neighbour mirrored through the end node, so a path of two nodes is a straight line.
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        int spans = path.Length - 1;
        float along = percent * spans;
        int k = Math.Min((int)along, spans - 1);
        float t = along - k;
        Vector3 from = path[k], to = path[k + 1];
        Vector3 before = k > 0 ? path[k - 1] : 2f * from - to;
        Vector3 after = k + 2 < path.Length ? path[k + 2] : 2f * to - from;
        // Each node's tangent is half the chord between its neighbours; the span is their cubic Hermite blend.
        Vector3 leave = (to - before) * 0.5f, arrive = (after - from) * 0.5f;
        float t2 = t * t, t3 = t2 * t;
        return (2f * t3 - 3f * t2 + 1f) * from + (t3 - 2f * t2 + t) * leave + (3f * t2 - 2f * t3) * to + (t3 - t2) * arrive;
    }
}

// Stand-in for iTween's path component: its node list, found by its name (in any case) once it has been enabled.
public class iTweenPath : MonoBehaviour
{
    static readonly Dictionary<string, iTweenPath> byName = new Dictionary<string, iTweenPath>(StringComparer.OrdinalIgnoreCase);
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    void OnEnable()
    {
        byName[pathName] = this;
    }

    public static Vector3[] GetPath(string requestedName)
    {
        iTweenPath path;
        if (byName.TryGetValue(requestedName, out path))
        {
            return path.nodes.ToArray();
        }
        Debug.Log("iTweenPath: nothing is registered as " + requestedName);
        return null;
    }
}
