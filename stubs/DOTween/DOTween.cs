// Stand-in for DOTween: tweens run over their duration on a hidden component's Update, reach their end values and fire OnComplete.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        InBack,
        OutBack,
        InOutBack,
        OutExpo,
    }

    public abstract class Tween
    {
        internal float duration, position;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal object target;
        internal bool autoKill = true, started, completed;

        // Moves the tween to time t from its start; past the end it completes once.
        internal virtual void Goto(float t)
        {
            if (completed) return;
            if (t >= duration)
            {
                completed = true;
                if (onComplete != null) onComplete();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2));
                    t -= 2; return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                default: return -t * (t - 2);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action start;
        internal Action<float> apply;

        internal override void Goto(float t)
        {
            if (completed) return;
            if (!started) { started = true; start(); }
            apply(duration <= 0 ? 1 : Evaluate(ease, Math.Min(t, duration) / duration));
            base.Goto(t);
        }
    }

    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        /// <summary>
        /// The sequence's own ease is never read here, so SetEase on a Sequence changes nothing in
        /// this stub, whereas DOTween eases the whole sequence timeline.
        /// </summary>
        internal override void Goto(float t)
        {
            foreach (var item in items.ToArray())
            {
                if (t >= item.Key) item.Value.Goto(t - item.Key);
            }
            base.Goto(t);
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (var t in DOTween.active.ToArray())
            {
                t.position += Time.deltaTime;
                t.Goto(t.position);
                // Finished tweens are dropped here whatever SetAutoKill set, since autoKill is
                // never read; in DOTween a tween with autoKill off stays alive after completing,
                // so it can be restarted or rewound.
                if (t.completed) DOTween.active.Remove(t);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static DOTweenComponent runner;

        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            active.Add(t);
            return t;
        }

        /// <summary>
        /// No target is set on the tweens made here, so DOTween.Kill with a transform stops its
        /// shortcut tweens only after SetTarget, whereas DOTween's shortcuts take their transform
        /// as target themselves.
        /// </summary>
        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T from = default(T);
            return Add(new Tweener { duration = duration, start = () => from = getter(), apply = f => setter(lerp(from, endValue, f)) });
        }

        public static int Kill(object targetOrId)
        {
            return active.RemoveAll(t => t.target == targetOrId);
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Make(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration, (a, b, f) => a + (b - a) * f);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }
        static float Lerp(float a, float b, float f) { return a + (b - a) * f; }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(() => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(() => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, Lerp);
        }
    }
}
