/*
 * Extension helpers for Unity objects. They turn animation curves into text and parse text made of
 * (time,value) pairs back into curves, shift and scale curve keys, and walk, reparent, search and
 * prune Transform and GameObject hierarchies. The curve methods that rewrite a curve in place (Add
 * and Scale) work in three steps: they build a new key array, empty the curve with ClearKeys, and
 * refill it with AddKeyRange. The string overload of Add goes through ToKeyframes, which parses
 * text the same way ToAnimationCurve does. Every removal from a hierarchy uses DestroyImmediate,
 * so each change is already visible to the loop that follows it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace AdditionalMethod
{
	public static class ExtensioMethods
    {
        #region AnimationCurve

        /// <summary>
        /// Writes "(t,v)" pairs back to back with no ';' between them, using the invariant culture's
        /// number format.
        /// </summary>
        public static string ToStringCurve(this AnimationCurve curve)
        {
            if (curve == null)
                return string.Empty;
            string str = string.Empty;
            Keyframe[] keys = curve.keys;
            for (int i = 0, imax = keys.Length; i < imax; ++i)
            {
                Keyframe kFrame = keys[i];
                // Keys (0,1) and (1,2.5) give "(0,1)(1,2.5)". The invariant culture keeps '.' as
                // the decimal mark whatever the machine's locale.
                str += string.Format(CultureInfo.InvariantCulture, "({0},{1})", kFrame.time, kFrame.value);
            }
            return str;
        }

        /// <summary>
        /// Parses text such as "(0,1);(1,2.5)" into a curve. Segments are split on an ASCII or
        /// full-width ';', brackets of both widths are stripped, and the first two numbers of each
        /// segment, split on an ASCII or full-width comma, become the time and the value. Any
        /// failure is caught, logged and returned as null, so no partial curve comes back. Failures
        /// include null input, a segment with fewer than two numbers, and the empty segment left by
        /// a trailing ';'.
        /// </summary>
        public static AnimationCurve ToAnimationCurve(this string str)
        {
            try
            {
                AnimationCurve curve = new AnimationCurve();
                string[] strKeys = str.Split(new char[] { ';', '；' });
                foreach (string keyStr in strKeys)
                {
                    string[] kv = keyStr.Replace("(", string.Empty)
                        .Replace(")", string.Empty)
                        .Replace("（", string.Empty)
                        .Replace("）", string.Empty)
                        .Split(new char[] { ',', '，' });
                    Keyframe kFrame = new Keyframe()
                    {
                        time = float.Parse(kv[0], CultureInfo.InvariantCulture),
                        value = float.Parse(kv[1], CultureInfo.InvariantCulture),
                        tangentMode = (int)TangentMode.Linear,
                    };
                    curve.AddKey(kFrame);
                }
                return curve;
            }
            catch (Exception e)
            {
                D.LogError("字符串转换成动画曲线时出错了，请检查字符串 : " + str + "\t\t出错码: " + e);
                return null;
            }
        }

        /// <summary>
        /// Parses the same way as ToAnimationCurve but returns the keys as an array, for use by
        /// Add(string). On failure it logs and returns null, which Add then treats as nothing to
        /// add.
        /// </summary>
        public static Keyframe[] ToKeyframes(this string str)
        {
            try
            {
                List<Keyframe> listKeys = new List<Keyframe>(4);
                string[] strKeys = str.Split(new char[] { ';', '；' });
                foreach (string keyStr in strKeys)
                {
                    string[] kv = keyStr.Replace("(", string.Empty)
                        .Replace(")", string.Empty)
                        .Replace("（", string.Empty)
                        .Replace("）", string.Empty)
                        .Split(new char[] { ',', '，' });
                    Keyframe kFrame = new Keyframe()
                    {
                        time = float.Parse(kv[0], CultureInfo.InvariantCulture),
                        value = float.Parse(kv[1], CultureInfo.InvariantCulture),
                        tangentMode = (int)TangentMode.Linear,
                    };
                    listKeys.Add(kFrame);
                }
                return listKeys.ToArray();
            }
            catch (Exception e)
            {
                D.LogError("字符串转换成AnimationCurve.keyframes时出错了，请检查字符串 : " + str + "\t\t出错码: " + e);
                return null;
            }
        }

        // 清空 动画曲线的 状态
        public static void ClearKeys(this AnimationCurve src)
        {
            // keys is read again on each pass because RemoveKey shrinks the curve. Removing index
            // 0 until none remain empties it.
            while (src.keys.Length > 0)
            {
                src.RemoveKey(0);
            }
        }

        /// <summary>
        /// Adds every key of dest in order. dest must not be null.
        /// </summary>
        public static void AddKeyRange(this AnimationCurve src, Keyframe[] dest)
        {
            for (int i = 0; i < dest.Length; ++i)
            {
                src.AddKey(dest[i]);
            }
        }

        /// <summary>
        /// Adds dest to src key by key at the same index, summing both time and value. src keys
        /// past the end of dest get zero added, and keys of dest beyond the length of src are
        /// ignored. For example, src (0,1),(1,2) with dest [(0.5,1)] becomes (0.5,2),(1,2). A null
        /// dest leaves src untouched, and the same curve object is returned either way.
        /// </summary>
        public static AnimationCurve Add(this AnimationCurve src, Keyframe[] dest)
        {
            if (dest != null)
            {
                // The sums go into a separate array because the curve is emptied before it is
                // refilled.
                Keyframe[] keys = new Keyframe[src.keys.Length];
                for (int i = 0; i < src.keys.Length; ++i)
                {
                    keys[i] = new Keyframe()
                    {
                        tangentMode = (int)TangentMode.Linear,
                        time = src.keys[i].time + (dest.Length <= i ? 0 : dest[i].time),
                        value = src.keys[i].value + (dest.Length <= i ? 0 : dest[i].value),
                    };
                }
                src.ClearKeys();
                src.AddKeyRange(keys);
            }
            return src;
        }

        public static AnimationCurve Add(this AnimationCurve src, string str)
        {
            return src.Add(str.ToKeyframes());
        }

        /// <summary>
        /// Multiplies each key's time by vec2.x and its value by vec2.y, so (1,2) scaled by (2,0.5)
        /// becomes (2,1). The curve is rewritten in place with the linear tangent mode and zero
        /// tangents.
        /// </summary>
        public static AnimationCurve Scale(this AnimationCurve src, Vector2 vec2)
        {
            Keyframe[] keys = new Keyframe[src.keys.Length];
            for (int i = 0; i < src.keys.Length; ++i)
            {
                keys[i] = new Keyframe()
                {
                    tangentMode = (int)TangentMode.Linear,
                    time = src.keys[i].time * vec2.x,
                    value = src.keys[i].value * vec2.y,
                };
            }
            src.ClearKeys();
            src.AddKeyRange(keys);

            return src;
        }
#endregion

        #region keyframes
        /// <summary>
        /// The key is taken by ref so the change lands in the caller's array slot. Keyframe is a
        /// struct, so a change made to a copy would be lost.
        /// </summary>
        private static void KeyframeAdd(ref Keyframe kFrame, Vector2 vec2)
        {
            kFrame.time += vec2.x;
            kFrame.value += vec2.y;
        }

        private static void KeyframeScale(ref Keyframe kFrame, Vector2 vec2)
        {
            kFrame.time *= vec2.x;
            kFrame.value *= vec2.y;
        }

        /// <summary>
        /// Shifts every key in place and returns the same array, so calls can be chained. Unlike
        /// the curve overloads, no new array is made.
        /// </summary>
        public static Keyframe[] Add(this Keyframe[] kFrames, Vector2 vec2)
        {
            for (int i = 0; i < kFrames.Length; ++i)
            {
                KeyframeAdd(ref kFrames[i], vec2);
            }
            return kFrames;
        }

        public static Keyframe[] Scale(this Keyframe[] kFrames, Vector2 vec2)
        {
            for (int i = 0; i < kFrames.Length; ++i)
            {
                KeyframeScale(ref kFrames[i], vec2);
            }
            return kFrames;
        }
        #endregion

        #region Transform

        /// <summary>
        /// With recursive set, GetComponentsInChildren returns tsf itself together with every
        /// descendant, inactive ones included. Without it, the result holds only the direct
        /// children in index order and never tsf.
        /// </summary>
        public static Transform[] GetChildren(this Transform tsf, bool recursive = false)
        {
            // 包括非active的子对象在内
            if (recursive)
                return tsf.GetComponentsInChildren<Transform>(true);
            List<Transform> listRes = new List<Transform>();
            for (int i = 0; i < tsf.childCount; ++i)
            {
                listRes.Add(tsf.GetChild(i));
            }
            return listRes.ToArray();
        }

        public static void AddChild(this Transform tsf, Transform child)
        {
            // Setting parent keeps the child's world pose and so changes its local values. Saving
            // them first and writing them back keeps the same local offset under the new parent.
            Vector3 localPos = child.localPosition;
            Quaternion localRot = child.localRotation;
            Vector3 localScale = child.localScale;

            child.parent = tsf;
            child.localPosition = localPos;
            child.localRotation = localRot;
            child.localScale = localScale;
        }

        public static void RemoveChildren(this Transform tsf, string name)
        {
            // FindChild is called again after each destroy. Because DestroyImmediate removes the
            // child at once, the next search finds the next child with that name, and the loop
            // ends when none is left.
            for (Transform child = tsf.FindChild(name); child != null; child = tsf.FindChild(name))
            {
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }

        public static void RemoveAllChildren(this Transform tsf)
        {
            int childCount = tsf.childCount;
            for (int i = childCount - 1; i >= 0; --i)
            {
                // GetChild(int i) 不能影响括其余无辜的child
                Transform child = tsf.GetChild(i);
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }

        /// <summary>
        /// 局部坐标均 归为零
        /// </summary>
        public static void Identity(this Transform tsf)
        {
            tsf.localPosition = Vector3.zero;
            tsf.localRotation = Quaternion.identity;
            tsf.localScale = Vector3.one;
        }
        #endregion

        #region GameObject
        /// <summary>
        /// 返回 子树 第一个 名字为name 的 Transform
        /// </summary>
        public static Transform FindChildRecursive(this Transform tsf, string name)
        {
            // Searches depth-first. Each child is tested by name, and only a child that does not
            // match is searched below. The first hit stops the loop, so a match in an earlier
            // sibling's subtree wins over a later sibling. tsf itself is never tested, and null
            // comes back when nothing matches.
            Transform find = null;
            for (int i = 0; i < tsf.childCount; ++i)
            {
                Transform child = tsf.GetChild(i);
                if (child.name == name)
                {
                    find = child;
                }
                else
                {
                    find = FindChildRecursive(child, name) ?? find;
                }
                if (find != null)
                    break;
            }
            return find;
        }

        /// <summary>
        /// 清楚  脚本链， 一个 GameObject 上可以 有好多组件， 所以 它有一个 链表的样子
        /// </summary>
        public static void RemoveComponents<T>(this UnityEngine.GameObject obj)
            where T : UnityEngine.Component
        {
            // GetComponents returns the components of type T on obj only, not on its children.
            // Each one is destroyed at once.
            T[] components = obj.GetComponents<T>();
			
            if (components != null)
            {
                foreach (var component in components)
                {
                    UnityEngine.Object.DestroyImmediate(component);
                }
            }
        }

        public static void SetLayer(this GameObject obj, string layerName, bool recursive)
        {
            int layer = UnityEngine.LayerMask.NameToLayer(layerName);

            if (recursive)
            {
                // includeInactive is not passed, so inactive descendants keep their old layer. obj
                // itself is in the returned array and gets the new layer too.
                Transform[] trans = obj.GetComponentsInChildren<Transform>();
                foreach (Transform child in trans)
                {
                    child.gameObject.layer = layer;
                }
            }
            else
            {
                obj.layer = layer;
            }
        }

        /// <summary>
        /// 这个东西  查找网状结构
        /// </summary>
        public static void FindGameObjectsWithTag(this UnityEngine.GameObject obj,
                                                  ref List<GameObject> res,
                                                  string tag,
                                                  bool recursive = false)
        {
            // Results are appended to res across the recursion. res is created only when the
            // caller passed null.
            if (res == null)
                res = new List<GameObject>();
            if(obj.CompareTag(tag))
                res.Add(obj);
            // Children are searched when obj lacks the tag, and always when recursive is set.
            // Without recursive, a tagged object ends the search on its branch: for A (tagged)
            // with child B (tagged), only A is collected. With recursive, both A and B are.
            if (!obj.CompareTag(tag) || recursive)
            {
                Transform transform = obj.transform;
                for (int i = 0, imax = transform.childCount; i < imax; ++i)
                {
                    transform.GetChild(i).gameObject.FindGameObjectsWithTag(ref res, tag, recursive);
                }
            }
        }
        #endregion
    }
}
