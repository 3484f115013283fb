using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 异步顺序执行: steps run one after another, each continues the chain by calling next. A step
/// added to an idle chain starts at once; waits run on the GlobalDelegate view.
/// </summary>
public class Async
{
    private readonly Queue<AsyncDelegateAction.AsyncThenDelegate> steps = new Queue<AsyncDelegateAction.AsyncThenDelegate>();
    private bool running;
    private bool canceled;
    // Counts started steps, so a late or second next of a finished step is ignored.
    private int stepNo;

    public static Async Start()
    {
        return new Async();
    }

    public static Async Start(AsyncDelegateAction.AsyncThenDelegate fn)
    {
        return Start().Then(fn);
    }

    public Async Then(AsyncDelegateAction.AsyncThenDelegate fn)
    {
        steps.Enqueue(fn);
        if (!running)
            RunNext();
        return this;
    }

    public Async WaitForSeconds(float seconds)
    {
        return Then(next => Singleton<GlobalDelegate>.Instance.View.StartCoroutine(Wait(new WaitForSeconds(seconds), next)));
    }

    public Async WaitForEndOfFrame()
    {
        return Then(next => Singleton<GlobalDelegate>.Instance.View.StartCoroutine(Wait(new WaitForEndOfFrame(), next)));
    }

    public Async WaitForFrames(int frames)
    {
        return Then(next => Singleton<GlobalDelegate>.Instance.View.StartCoroutine(WaitFrames(frames, next)));
    }

    /// <summary>
    /// The chain goes on when every one of fns has called its next.
    /// </summary>
    public Async Parallel(params AsyncDelegateAction.AsyncParallelDelegate[] fns)
    {
        return Then(next =>
        {
            int size = fns.Length;
            int left = size;
            if (left == 0)
            {
                next();
                return;
            }
            foreach (var fn in fns)
            {
                bool called = false;
                fn(() =>
                {
                    if (called)
                        return;
                    called = true;
                    if (--left == 0)
                        next();
                }, size);
            }
        });
    }

    public Async Parallel(params AsyncDelegateAction.AsyncThenDelegate[] fns)
    {
        var all = new AsyncDelegateAction.AsyncParallelDelegate[fns.Length];
        for (int i = 0; i < fns.Length; i++)
        {
            var fn = fns[i];
            all[i] = (next, size) => fn(next);
        }
        return Parallel(all);
    }

    /// <summary>
    /// 取消: the steps not yet run never run
    /// </summary>
    public void Cancel()
    {
        canceled = true;
        steps.Clear();
    }

    private void RunNext()
    {
        if (canceled || steps.Count == 0)
        {
            running = false;
            return;
        }
        running = true;
        var fn = steps.Dequeue();
        int no = ++stepNo;
        fn(() =>
        {
            if (no == stepNo && running)
                RunNext();
        });
    }

    private static IEnumerator WaitFrames(int frames, Action next)
    {
        for (int i = 0; i < frames; i++)
            yield return null;
        next();
    }

    private static IEnumerator Wait(object wait, Action next)
    {
        yield return wait;
        next();
    }
}

/// <summary>
/// Steps of other shapes; as extensions they bind only where Then(AsyncThenDelegate) cannot, so delegate { } stays a step.
/// </summary>
public static class AsyncThen
{
    public static Async Then(this Async a, Action fn)
    {
        return a.Then(next =>
        {
            fn();
            next();
        });
    }

    public static Async Then(this Async a, AsyncDelegateAction.AsyncThenDelegateEvent fn)
    {
        return a.Then(next => fn(next, a.Cancel));
    }
}

/// <summary>
/// 函数工具
/// </summary>
public static class _
{
    /// <summary>
    /// fn runs on the count-th call of the returned action, and not again.
    /// </summary>
    public static Action After(int count, Action fn)
    {
        return () =>
        {
            if (--count == 0)
                fn();
        };
    }

    public static Action<T> Once<T>(Action<T> fn)
    {
        bool done = false;
        return arg =>
        {
            if (done)
                return;
            done = true;
            fn(arg);
        };
    }

    public static List<T> Filter<T>(IEnumerable<T> items, Func<T, bool> match)
    {
        var list = new List<T>();
        foreach (var item in items)
        {
            if (match(item))
                list.Add(item);
        }
        return list;
    }

    public static T Find<T>(IEnumerable<T> items, Func<T, bool> match)
    {
        foreach (var item in items)
        {
            if (match(item))
                return item;
        }
        return default(T);
    }

    public static T Max<T>(Dictionary<int, T> items, Func<T, int> value)
    {
        T max = default(T);
        bool first = true;
        foreach (var item in items.Values)
        {
            if (first || value(item) > value(max))
                max = item;
            first = false;
        }
        return max;
    }

    public static bool Contains<T, V>(IEnumerable<T> items, V target, Func<T, V> value)
    {
        if (items == null)
            return false;
        foreach (var item in items)
        {
            if (EqualityComparer<V>.Default.Equals(value(item), target))
                return true;
        }
        return false;
    }
}
