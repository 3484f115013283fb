/*
 * Runs callback-driven tasks one at a time from a single static queue. Calling a task's callback
 * removes that task and starts the next one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public static class SequenceQ
{
    // 定义一个委托。每个委托都包含一个接受Action的函数体。
    public delegate void SequenceTask(Action action);

    // 用队列来模拟回调。
    private static readonly Queue<SequenceTask> playQueue = new Queue<SequenceTask>();

    // 添加任务到任务列表。
    public static void Append(SequenceTask task)
    {
        playQueue.Enqueue(task);
        // Count is 1 only if the queue was empty, so a chain already running picks this task up
        // itself.
        if (playQueue.Count == 1)
        {
            NextStory();
        }
    }

    // 开始回调链。
    private static void NextStory()
    {
        if (playQueue.Count == 0)
        {
            return;
        }
        // The task stays queued while it runs, which blocks a second chain; it must call its
        // callback exactly once.
        SequenceTask story = playQueue.Peek();
        story(() =>
        {
            playQueue.Dequeue();
            NextStory();
        });
    }
}
