// Stand-in for NGUI's tweens (UITweener and its Scale, Position, Alpha, Width and Rotation tweens, UIPlayTween, UISpriteAnimation): a tween walks its value between its two ends on the frame clock and then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseInOut }
	public enum Style { Once, Loop, PingPong }
	// The tween whose onFinished runs now.
	public static UITweener current;
	public Method method;
	public Style style;
	public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public bool ignoreTimeScale = true;
	public float delay, duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	// progress: 0 at the start value, 1 at the end one; waitLeft: the delay still to wait, below 0 until the run
	// takes it; runs: bumped at every start, so a finish can tell whether its own handlers started the tween again.
	float progress, waitLeft = -1f;
	bool reverse;
	int runs;

	public float tweenFactor { get { return progress; } set { progress = Mathf.Clamp01(value); } }

	void Update() { Advance(Time.deltaTime); }

	void Advance(float dt)
	{
		if (waitLeft < 0f) waitLeft = Mathf.Max(delay, 0f);
		if (waitLeft > 0f)
		{
			if (dt < waitLeft) { waitLeft -= dt; return; }
			dt -= waitLeft;
			waitLeft = 0f;
		}
		float step = duration > 0f ? dt / duration : 1f;
		progress += reverse ? -step : step;
		if (style == Style.Loop) progress = Mathf.Repeat(progress, 1f);
		else if (style == Style.PingPong)
		{
			if (progress > 1f) { progress = 2f - progress; reverse = true; }
			else if (progress < 0f) { progress = -progress; reverse = false; }
		}
		else if (reverse ? progress <= 0f : progress >= 1f) { Finish(); return; }
		Sample(progress, false);
	}

	void Finish()
	{
		progress = reverse ? 0f : 1f;
		int run = runs;
		Sample(progress, true);
		if (run == runs) enabled = false;
		UITweener outer = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = outer;
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	// Puts the value where the tween is at factor (0 to 1), eased by method and then shaped by animationCurve.
	public void Sample(float factor, bool isFinished)
	{
		float t = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) t = 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
		else if (method == Method.EaseInOut) t = (1f - Mathf.Cos(t * Mathf.PI)) * 0.5f;
		if (animationCurve != null) t = animationCurve.Evaluate(t);
		OnUpdate(t, isFinished);
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward = true)
	{
		reverse = !forward;
		runs++;
		if (!enabled) { waitLeft = -1f; enabled = true; }
		Advance(Time.deltaTime);
	}

	public void ResetToBeginning()
	{
		runs++;
		waitLeft = -1f;
		progress = reverse ? 1f : 0f;
		Sample(progress, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// The tween of type T on go (added if it has none), set to run once forward from its start over duration.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tw = go.GetComponent<T>();
		if (tw == null) tw = go.AddComponent<T>();
		tw.duration = duration;
		tw.style = Style.Once;
		tw.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		tw.reverse = false;
		tw.progress = 0f;
		tw.waitLeft = -1f;
		tw.runs++;
		tw.enabled = true;
		return tw;
	}

	// For the Begin of a tween with its end value: with no time to run, it lands on that value now.
	protected void EndIfInstant()
	{
		if (duration > 0f) return;
		Sample(1f, true);
		enabled = false;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	// Set when the scaled object sits in a UITable, which lays its rows out again as it grows.
	public bool updateTable;
	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.LerpUnclamped(from, to, factor);
		UITable table = updateTable ? NGUITools.FindInParents<UITable>(gameObject) : null;
		if (table != null) table.repositionNow = true;
	}
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tw = Begin<TweenScale>(go, duration);
		tw.from = go.transform.localScale;
		tw.to = scale;
		tw.EndIfInstant();
		return tw;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Vector3.LerpUnclamped(from, to, factor); }
}

// Fades the first UIRect found on the object or under it.
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	UIRect Faded()
	{
		UIRect rect = GetComponent<UIRect>();
		return rect != null ? rect : GetComponentInChildren<UIRect>();
	}
	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIRect rect = Faded();
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tw = Begin<TweenAlpha>(go, duration);
		UIRect rect = tw.Faded();
		tw.from = rect != null ? rect.alpha : 1f;
		tw.to = alpha;
		tw.EndIfInstant();
		return tw;
	}
}

public class TweenWidth : UITweener
{
	public int from = 100, to = 100;
	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.width = Mathf.RoundToInt(from + (to - from) * factor);
	}
}

// Turns the object between two sets of Euler angles, each angle on its own.
public class TweenRotation : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float factor, bool isFinished) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation tw = Begin<TweenRotation>(go, duration);
		tw.from = go.transform.localRotation.eulerAngles;
		tw.to = rot.eulerAngles;
		tw.EndIfInstant();
		return tw;
	}
}

// Plays the tweens of one group on a target (or on itself), and reports when the last of them has finished.
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public bool resetOnPlay, includeChildren;
	// Holds an AnimationOrTween.EnableCondition, an enum of the game's files; its EnableThenPlay (1) lets an inactive target be switched on and played.
	public System.Enum ifDisabledOnPlay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public EventDelegate.Callback onAllFinished;
	int running;

	public void OnClick() { if (enabled) Play(true); }
	public void Play(bool forward)
	{
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		if (!target.activeInHierarchy)
		{
			bool enableThenPlay = ifDisabledOnPlay != null && System.Convert.ToInt32(ifDisabledOnPlay) == 1;
			if (!enableThenPlay) return;
			NGUITools.SetActive(target, true);
		}
		List<UITweener> group = new List<UITweener>(includeChildren ? target.GetComponentsInChildren<UITweener>() : target.GetComponents<UITweener>());
		group.RemoveAll(tw => tw.tweenGroup != tweenGroup);
		running = group.Count;
		if (running == 0) { AllDone(); return; }
		// Every tween is hooked before any plays, so one that ends at once does not finish the group early.
		foreach (UITweener tw in group)
		{
			if (resetOnPlay) tw.ResetToBeginning();
			EventDelegate.Add(tw.onFinished, OneDone, true);
		}
		foreach (UITweener tw in group) tw.Play(forward);
	}
	void OneDone() { if (--running == 0) AllDone(); }
	void AllDone()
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
	float elapsed;
	int frame;
	public void Update()
	{
		UISprite s = GetComponent<UISprite>();
		if (s == null || s.atlas == null || framesPerSecond <= 0) return;
		List<string> names = new List<string>();
		foreach (UISpriteData d in s.atlas.spriteList) if (d.name != null && d.name.StartsWith(namePrefix)) names.Add(d.name);
		if (names.Count == 0) return;
		names.Sort();
		for (elapsed += Time.deltaTime; elapsed >= 1f / framesPerSecond; elapsed -= 1f / framesPerSecond)
			if (++frame >= names.Count) { frame = loop ? 0 : names.Count - 1; if (!loop) enabled = false; }
		s.spriteName = names[Mathf.Min(frame, names.Count - 1)];
	}
}
