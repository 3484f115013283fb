// Stand-in for NGUI's tweens (UITweener, TweenScale/Position/Alpha/Width/Rotation, UIPlayTween, UISpriteAnimation): values move to their ends on the frame clock and onFinished runs.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }
	public static UITweener current;
	public Method method;
	public Style style;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public float delay, duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool mStarted;
	float mDelayLeft, mAmountPerDelta = 1000f, mFactor;

	public float amountPerDelta
	{
		get
		{
			if (duration > 0f && Mathf.Abs(mAmountPerDelta) != 1f / duration) mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
			if (duration <= 0f) mAmountPerDelta = 1000f * Mathf.Sign(mAmountPerDelta);
			return mAmountPerDelta;
		}
	}
	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	public void Update()
	{
		float delta = Time.deltaTime;
		if (!mStarted) { mStarted = true; mDelayLeft = delay; }
		if (mDelayLeft > 0f) { mDelayLeft -= delta; if (mDelayLeft > 0f) return; delta = -mDelayLeft; mDelayLeft = 0f; }
		mFactor += amountPerDelta * delta;
		if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor); }
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			// Stays on when the sample's own handlers began it again, as NGUI does.
			if (duration == 0f || (mFactor == 1f && mAmountPerDelta > 0f || mFactor == 0f && mAmountPerDelta < 0f))
				enabled = false;
			UITweener before = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = before;
		}
		else Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
		else if (method == Method.EaseInOut) val = val - Mathf.Sin(val * Mathf.PI * 2f) / (Mathf.PI * 2f);
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward = true)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		if (!enabled) { enabled = true; mStarted = false; }
		Update();
	}
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.enabled = true;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	public bool updateTable;
	UITable mTable;
	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
		if (!updateTable) return;
		if (mTable == null) mTable = NGUITools.FindInParents<UITable>(gameObject);
		if (mTable != null) mTable.repositionNow = true;
	}
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	UIRect mRect;
	public float value
	{
		get { Cache(); return mRect != null ? mRect.alpha : 1f; }
		set { Cache(); if (mRect != null) mRect.alpha = value; }
	}
	void Cache()
	{
		if (mRect == null) mRect = GetComponent<UIRect>();
		if (mRect == null) mRect = GetComponentInChildren<UIRect>();
	}
	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenWidth : UITweener
{
	public int from = 100, to = 100;
	UIWidget mWidget;
	public int value
	{
		get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget != null ? mWidget.width : 0; }
		set { if (mWidget == null) mWidget = GetComponent<UIWidget>(); if (mWidget != null) mWidget.width = value; }
	}
	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(new Vector3(
			Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
	}
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = comp.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public bool resetOnPlay, includeChildren;
	// Holds an AnimationOrTween.EnableCondition, NGUI's enum that the game's files carry (1 is EnableThenPlay).
	public System.Enum ifDisabledOnPlay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public EventDelegate.Callback onAllFinished;
	int mActive;

	public void OnClick() { if (enabled) Play(true); }
	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay == null || System.Convert.ToInt32(ifDisabledOnPlay) != 1) return;
			NGUITools.SetActive(go, true);
		}
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		mActive = 0;
		List<UITweener> played = new List<UITweener>();
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			++mActive;
			if (resetOnPlay) tw.ResetToBeginning();
			EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
			played.Add(tw);
		}
		if (mActive == 0) { Finish(); return; }
		foreach (UITweener tw in played) tw.Play(forward);
	}
	void OnTweenFinished() { if (--mActive == 0) Finish(); }
	void Finish()
	{
		EventDelegate.Execute(onFinished);
		if (onAllFinished != null) onAllFinished();
	}
}

// Steps a sprite through the atlas sprites named namePrefix + number on the frame clock.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	float mDelta;
	int mIndex;
	public void Update()
	{
		UISprite s = GetComponent<UISprite>();
		if (s == null || s.atlas == null || framesPerSecond <= 0) return;
		List<string> names = new List<string>();
		foreach (UISpriteData d in s.atlas.spriteList) if (d.name != null && d.name.StartsWith(namePrefix)) names.Add(d.name);
		if (names.Count == 0) return;
		names.Sort();
		for (mDelta += Time.deltaTime; mDelta >= 1f / framesPerSecond; mDelta -= 1f / framesPerSecond)
			if (++mIndex >= names.Count) { mIndex = loop ? 0 : names.Count - 1; if (!loop) enabled = false; }
		s.spriteName = names[Mathf.Min(mIndex, names.Count - 1)];
	}
}
