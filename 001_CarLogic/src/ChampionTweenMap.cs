/*
 * Plays a spinning map picker: it cycles through a few map pictures on a timer, lands on the
 * target map, scales its parent up and back, then calls the caller's callback. A static buffer of
 * up to five random map icons is loaded once and shared by all instances until ClearTextures
 * releases it. Awake starts the buffer and turns Update off; PlayAnimation loads the target icon
 * and turns Update on. Update shuffles until endTime and then sets the target, and a delayed large
 * tween followed by a small tween finishes the chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChampionTweenMap : MonoBehaviour
{
    private UITexture TargetTexture;
    /// <summary>
    /// Static, so the icons loaded by the first instance are reused by every later one.
    /// </summary>
    private static List<BaseGenerate> textureBgBuffer = null;
    private const int MaxTextureCount = 5;
    private int[] mapIds;
    private BaseGenerate targetTextureBg;
    /// <summary>
    /// Seconds per picture; PlayAnimation sets it to 0.15, and it also sets the spin length and the
    /// delay before the scale tween.
    /// </summary>
    private float interval = 1f;
    private float endTime = 0f;
    private float ammountDelta = 0f;
    private int step = 0;
    private bool isToPlay = false;
    private float drLargeScale = 0.3f; // 放大
    private float drSmallScale = 0.1f; // 缩小
    private bool isStart = true;
    private Action OnScrollFinish;

    /// <summary>
    /// Update stays off until PlayAnimation has a target picture.
    /// </summary>
    private void Awake()
    {
        if (textureBgBuffer == null)
        {
            CreateBuffer();
        }

        if (TargetTexture == null)
        {
            TargetTexture = base.gameObject.GetComponent<UITexture>();
        }

        if (TargetTexture == null)
        {
            TargetTexture = base.gameObject.AddComponent<UITexture>();
        }
        base.enabled = false;
    }

    /// <summary>
    /// mapIds is set only by the instance that builds the buffer; a later instance keeps it null.
    /// </summary>
    private void CreateBuffer()
    {
        if (textureBgBuffer == null)
        {
            textureBgBuffer = new List<BaseGenerate>();
            // Asks for up to five random ids; the loads finish asynchronously, one callback per
            // icon.
            mapIds = MapConfig.Instance.GetRandomMapIds(MaxTextureCount);
            LoadParams[] loadParams = new LoadParams[mapIds.Length];
            for (int i = 0; i < mapIds.Length; i++)
            {
                loadParams[i] = ResourcesManager.BuildLoadParma(mapIds[i]);
            }
            ResourcesManager.Instance.LoadMapIcons(loadParams, (bg, extra, finished) =>
            {
                // An icon that arrives after this object is gone is released instead of being
                // kept.
                if (base.gameObject == null)
                {
                    bg.OnDestory();
                    return;
                }
                textureBgBuffer.Add(bg);
            });
        }
    }

    /// <summary>
    /// Shows a loading indicator for up to 15 seconds while the target icon loads; Update dismisses
    /// it once the spin starts.
    /// </summary>
    public void PlayAnimation(int targetMapId, Action callback)
    {
        Loading.ShowSimple(15f, false);
        MapInfo map = MapConfig.Instance.GetMap(targetMapId);
        ResourcesManager.Instance.CreatBase(Utils.GetIconPath(map.mapIcon), map.mapIcon, (bg, o) =>
        {
            if (base.gameObject == null)
            {
                return;
            }
            targetTextureBg = bg;
            // Resets every value the spin uses, so one instance can play more than once.
            interval = 0.15f;
            drLargeScale = 0.3f;
            drSmallScale = 0.1f;
            enabled = true; // 开启计时器。
            isToPlay = true;
            isStart = true;
            step = 0;
            ammountDelta = 0f;
            OnScrollFinish = callback;
        }, null, false, false, false, false, false);
    }

    private void Update()
    {
        if (base.gameObject == null)
        {
            return;
        }
        // Waits until all buffer icons load unless a play has been requested.
        if (!isToPlay && textureBgBuffer.Count < mapIds.Length)
        {
            return;
        }
        if (isStart)
        {
            Loading.DismissSimple();
            // Spin length grows with the loaded icons; for example, 5 icons × 0.15 gives 0.75
            // seconds.
            endTime = Time.time + textureBgBuffer.Count * interval;
            isStart = false;
        }

        if (Time.time >= endTime)
        {
            TargetTexture.mainTexture = targetTextureBg.BaseLoadObject as Texture;
            Singleton<GlobalDelegate>.Instance.View.CallDelay(new Action(() =>
            {
                // The parent grows to 1.2 times its size in drLargeScale seconds after a 0.3
                // second delay, and OnScaleLarge shrinks it back.
                TweenScale drLarge = TweenScale.Begin(TargetTexture.gameObject.transform.parent.gameObject, drLargeScale, new Vector3(1.2f, 1.2f, 1f));
                drLarge.delay = 0.3f;
                drLarge.SetOnFinished(OnScaleLarge);
                drLarge.ResetToBeginning();
            }), interval);
            enabled = false;
            return;
        }

        ammountDelta += Time.deltaTime;
        // The while loop catches up on long frames; it cycles through the pictures loaded so far.
        while (ammountDelta >= interval && textureBgBuffer.Count > 0)
        {
            // step keeps counting across frames; for example, step 7 with 5 icons shows index 2.
            TargetTexture.mainTexture = textureBgBuffer[step % textureBgBuffer.Count].BaseLoadObject as Texture;
            ammountDelta -= interval;
            ++step;
        }
    }

    void OnDestroy()
    {
        if (targetTextureBg != null)
        {
            targetTextureBg.OnDestory();
        }
        targetTextureBg = null;
    }

    /// <summary>
    /// Releases the shared icons; the next Awake then builds a new buffer with new random maps.
    /// </summary>
    public static void ClearTextures()
    {
        if (textureBgBuffer != null)
        {
            for (int i = 0; i < textureBgBuffer.Count; i++)
            {
                if (textureBgBuffer[i] != null)
                    textureBgBuffer[i].OnDestory();
                textureBgBuffer[i] = null;
            }
        }
        textureBgBuffer = null;
    }

    /// <summary>
    /// Second tween: back to normal scale in drSmallScale seconds.
    /// </summary>
    private void OnScaleLarge()
    {
        if (base.gameObject == null)
        {
            return;
        }
        TweenScale drSmall = TweenScale.Begin(TargetTexture.gameObject.transform.parent.gameObject, drSmallScale, new Vector3(1f, 1f, 1f));
        drSmall.SetOnFinished(OnScaleSmall);
        drSmall.ResetToBeginning();
    }

    /// <summary>
    /// End of the chain; the callback runs only if PlayAnimation supplied one.
    /// </summary>
    private void OnScaleSmall()
    {
        if (base.gameObject == null)
        {
            return;
        }
        if (OnScrollFinish != null)
        {
            OnScrollFinish();
        }
    }
}
