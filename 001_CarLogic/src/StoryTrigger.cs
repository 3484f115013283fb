/*
 * Matches game events against story trigger rows and plays the matched stories one after another.
 * Each trigger is queued in playQueue with its event, a filter over the row's argument string and
 * an optional finish callback. Only the head entry runs, and it is removed once its stories and
 * callback complete, which starts the next entry. Every played story is reported as ended before
 * its dialog opens. TriggerUnFinished waits for the main scene and plays unfinished stories
 * through its own chain, outside the queue, while StoryWatcher mirrors the queue and the story
 * states as GameObject names in the editor.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using CarRaceGlobal;

public static class StoryTrigger
{
    /// <summary>
    /// 点击进入PVE界面
    /// </summary>
    /// <param name="cardStyleId"></param>
    /// <param name="cardId"></param>
    public static void TriggerOpenPve(int cardStyleId, int cardId, Action callback)
    {
        // Builds "style-card", e.g. style 2 and card 7 give "2-7", which must equal the row's
        // argument exactly.
        string triggerArgs = string.Format("{0}-{1}", cardStyleId, cardId);
        TriggerStoryEqualsArgs(StoryTriggerEvent.OpenPVE, triggerArgs, callback);
    }

    /// <summary>
    /// 关卡通过
    /// </summary>
    /// <param name="cardStyleId"></param>
    /// <param name="cardId"></param>
    /// <param name="star"></param>
    public static void TriggerFinishPve(int cardStyleId, int cardId, int star, Action callback)
    {
        string level = string.Format("{0}-{1}", cardStyleId, cardId);
        TriggerStoryByFilter(StoryTriggerEvent.FinishPVE, (args) =>
        {
            // Row arguments look like "chapter-level:stars". With "3-5:2", cardStyleId 3, cardId 5
            // and star 3 match, because "3-5" equals the level and 3 is at least 2; with star 1
            // they do not.
            string[] argsValue = args.Split(':');
            if (argsValue.Length != 2)
            {
                D.LogError("[策划检查] StoryTrigger表Error, FinishPVE 参数{0}配置有误!格式应为: 章节-关卡:星星", args);
            }
            string triggerLevel = argsValue[0];
            // A row without a colon logs an error but still matches with a one-star threshold,
            // e.g. "3-5" matches any star count of 1 or more.
            int triggerStarNum = argsValue.Length > 1 ? argsValue[1].ToInt32() : 1;
            return level.Equals(triggerLevel) && star >= triggerStarNum;
        }, callback);
    }

    /// <summary>
    /// 进入等级升级的剧情
    /// </summary>
    /// <param name="playerLv"></param>
    public static void TriggerLevelUp(int playerLv)
    {
        TriggerStoryEqualsArgs(StoryTriggerEvent.LevelUp, playerLv.ToString());
    }

    /// <summary>
    /// 进入新任务的剧情
    /// </summary>
    /// <param name="taskId"></param>
    public static void TriggerNewTask(int taskId)
    {
        TriggerStoryEqualsArgs(StoryTriggerEvent.OpenTask, taskId.ToString());
    }

    /// <summary>
    /// 完成任务的剧情
    /// </summary>
    /// <param name="taskId"></param>
    public static void TriggerFinishTask(int taskId)
    {
        TriggerStoryEqualsArgs(StoryTriggerEvent.FinishTask, taskId.ToString());
    }

    /// <summary>
    /// 开启系统的剧情
    /// </summary>
    public static void TriggerUnlockSystem()
    {
        TriggerStoryByFilter(StoryTriggerEvent.UnlockSystem, (args) =>
        {
            // The argument string is converted to a SystemLimitType; if the result is not one, the
            // row never matches, and otherwise it matches while that system is enabled.
            object convorted = Utils.ChangeType(args, typeof(SystemLimitType));
            if (convorted is SystemLimitType)
            {
                return UnlockLimitInfo.IsSystemEnable((SystemLimitType)convorted);
            }
            return false;
        });
    }

    /// <summary>
    /// Shorthand for a filter that accepts only rows whose argument string equals triggerArgs.
    /// </summary>
    private static void TriggerStoryEqualsArgs(StoryTriggerEvent triggerEvent, string triggerArgs, Action onFinish = null)
    {
        D.Log("TriggerStoryEqualsArgs, StoryTriggerEvent: {0}, triggerArgs: {1}", triggerEvent, triggerArgs);
        TriggerStoryByFilter(triggerEvent, args =>
        {
            return args.Equals(triggerArgs);
        }, onFinish);
    }

    private struct TriggerConfig
    {
        public StoryTriggerEvent TriggerEvent;
        public Func<string, bool> Filter;
        public Action OnFinish;
    }

    /// <summary>
    /// Shared by all triggers; its head is the trigger being played, and StoryWatcher reads it for
    /// display.
    /// </summary>
    private static readonly Queue<TriggerConfig> playQueue = new Queue<TriggerConfig>();

    /// <summary>
    /// StoryWatcher.Init runs on every trigger but creates its object only once.
    /// </summary>
    private static void TriggerStoryByFilter(StoryTriggerEvent triggerEvent, Func<string, bool> filter, Action onFinish = null)
    {
        StoryWatcher.Init();
        playQueue.Enqueue(new TriggerConfig {
            TriggerEvent = triggerEvent,
            Filter = filter,
            OnFinish = onFinish
        });
        // A count of one means nothing was playing, so play starts now; otherwise the entry waits
        // until the entries ahead of it are dequeued.
        if (playQueue.Count == 1)
        {
            NextStory();
        }
    }

    /// <summary>
    /// The latest dialog sequence started by PlayOneStory, replaced by each new story.
    /// </summary>
    public static CommonDialogSeq<CommonDialog> Dailog = null;
    /// <summary>
    /// 播放下一段剧情
    /// </summary>
    private static void NextStory()
    {
        if (playQueue.Count == 0) return;

        TriggerConfig conf = playQueue.Peek();
        Action onFinish = conf.OnFinish;
        // Every matching row is played in the order GetTrigger returns them; with no match the
        // chain goes straight to the finish step.
        List<StoryTriggerInfo> tis = StoryTriggerInfo.GetTrigger(conf.TriggerEvent, conf.Filter);
        Async async = Async.Start();
        foreach (StoryTriggerInfo ti in tis)
        {
            int storyId = ti.StoryId;
            List<StoryInfo> storyInfos = ti.StoryInfos;
            // storyId and storyInfos are copied into locals now, so each queued step plays its own
            // row.
            async.Then((next) => { PlayOneStory(storyId, storyInfos, next); });
        }

        async.Then(() => {
            // Dequeued only after every story and the callback have finished, so a trigger the
            // callback fires waits in the queue; then the next trigger is played.
            if (onFinish != null)
            {
                onFinish();
            }
            playQueue.Dequeue();
            NextStory();
        });
    }

    /// <summary>
    /// 播放未完成的剧情
    /// </summary>
    public static void TriggerUnFinished()
    {
        // handle is declared before it is assigned so the lambda can refer to itself and
        // unsubscribe.
        Action<SceneGame, SceneGame> handle = null;
        handle = (pre, scene) => {
            // Only the first change into the main scene acts, because the handler removes itself
            // there.
            if (scene.Id == SceneId.Main)
            {
                SceneManager.OnChange -= handle;
                Dictionary<int, List<StoryInfo>> notFinishedTi = StoryTriggerInfo.GetUnFinished();
                // These stories are chained here in sequence rather than entered into playQueue.
                Async async = Async.Start();
                foreach (KeyValuePair<int, List<StoryInfo>> pair in notFinishedTi)
                {
                    int storyId = pair.Key;
                    List<StoryInfo> storyInfos = pair.Value;
                    async.Then((next) => { PlayOneStory(storyId, storyInfos, next); });
                }
            }
        };
        SceneManager.OnChange += handle;
    }

    private static void PlayOneStory(int storyId, List<StoryInfo> storyInfos, Action callback)
    {
        // An empty story list still calls back so the chain moves on; storyId 0 passes without an
        // error log.
        if (storyInfos.Count == 0)
        {
            if (storyId != 0)
            {
                D.LogError("[策划检查] StoryTrigger表Error, 没有找到StoryId为{0}的Story配置信息!", storyId);
            }
            callback();
            return;
        }

        // The story is marked End, locally and on the server, before its dialog is shown, so it
        // counts as ended even if the dialog is not completed.
        StorySender.SendEndStory(storyId);
        Dailog = CommonDialogSeq<CommonDialog>.PlayStory(storyInfos, () => {
            callback();
        });
    }

    /// <summary>
    /// 观察剧情，主要是为了调试方便使用
    /// </summary>
    public class StoryWatcher : MonoBehaviour
    {
        const string GO_NAME = "StoryWatcher";
        Transform countGo;
        Transform storyStatus;

        /// <summary>
        /// Looks the object up by name, so a watcher is created only when none with that name
        /// exists.
        /// </summary>
        public static void Init()
        {
            if (GameObject.Find(GO_NAME) == null)
            {
                StoryWatcher watcher = new GameObject(GO_NAME).AddComponent<StoryWatcher>();
                watcher.countGo = new GameObject("队列剧情数: 0").transform;
                watcher.countGo.parent = watcher.transform;
                watcher.storyStatus = new GameObject("剧情状态").transform;
                watcher.storyStatus.parent = watcher.transform;
            }
        }

        void Update()
        {
            // Runs only inside the editor; in a player build the names never change.
            if (UnityEngine.Application.isEditor)
            {
                UpdateWatcherInfo();
            }
        }

        void UpdateWatcherInfo()
        {
            // 更新队列中的剧情
            countGo.name = string.Format("队列剧情数: {0}", playQueue.Count);
            int i = 0;
            // Children are reused by position and renamed to the trigger event plus the filter
            // delegate's Target, adding a child when the queue outgrows them.
            foreach (TriggerConfig conf in playQueue)
            {
                Transform target;
                if (i >= countGo.childCount)
                {
                    target = new GameObject().transform;
                    target.parent = countGo.transform;
                }
                else
                {
                    target = countGo.GetChild(i);
                }
                target.name = string.Format("{0}_{1}", conf.TriggerEvent, conf.Filter.Target);
                i++;
            }
            // Children beyond the queue length are destroyed; Unity's Destroy takes effect at the
            // end of the frame, so childCount stays constant while this loop runs.
            int removeCount = countGo.childCount - playQueue.Count;
            if (removeCount > 0)
            {
                for (int j = playQueue.Count; j < countGo.childCount; j++)
                {
                    Destroy(countGo.GetChild(j).gameObject);
                }
            }

            // 更新剧情状态
            var storyStates = GlobalData.Instance.PlayerInfo.StoryStates;
            List<string> keyValues = new List<string>();
            // Story states are shown as "id:state" pairs, e.g. story 5 at state 1 gives "5:1".
            foreach (KeyValuePair<int, int> story in storyStates)
            {
                keyValues.Add(string.Format("{0}:{1}", story.Key, story.Value));
            }
            storyStatus.name = keyValues.Join(",");
        }
    }
}
