// Stand-in for NGUI's controls (UIButton, UIToggle, UIInput, UISlider, UIProgressBar, UIPopupList...): keep their state and raise their events.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public Color defaultColor = Color.white, hover = Color.white, pressed = Color.white;
	public State state;
	bool enabledByGame = true;
	public virtual bool isEnabled { get { return enabled && enabledByGame; } set { enabledByGame = value; SetState(value ? State.Normal : State.Disabled, false); } }
	public virtual void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIImageButton : MonoBehaviour { }

public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f), pressed = new Vector3(1.05f, 1.05f, 1.05f);
}

public class UIPlaySound : MonoBehaviour
{
	public void Play() { }
}

// A check box; of the toggles that share a group (other than 0), turning one on turns the others off.
public class UIToggle : UIWidgetContainer
{
	// Answers whether the toggle may take the state asked.
	public delegate bool Validate(bool choice);
	public static UIToggle current;
	public int group;
	public bool startsActive;
	public Validate validator;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	// The enabled toggles, among which a group finds its own.
	static readonly List<UIToggle> live = new List<UIToggle>();
	bool isOn, started;

	// Until its Start a toggle's value is startsActive. In a group one goes off only as another comes on.
	public bool value
	{
		get { return started ? isOn : startsActive; }
		set { if (!started || value || group == 0) Set(value); }
	}
	public void Set(bool state)
	{
		if (validator != null && !validator(state)) return;
		if (!started) startsActive = state;
		else if (state != isOn) Turn(state);
	}
	// Its start is a change to startsActive from the other state, so onChange hears it whether it starts on or off.
	public void Start()
	{
		started = true;
		isOn = !startsActive;
		Set(startsActive);
	}
	// The rest of the group goes off first, each telling its own onChange, then this one tells its.
	void Turn(bool state)
	{
		if (state && group != 0)
			foreach (UIToggle other in live.ToArray())
				if (other != this && other.group == group) other.Set(false);
		isOn = state;
		UIToggle outer = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = outer;
	}
	public void OnEnable() { if (!live.Contains(this)) live.Add(this); }
	public void OnDisable() { live.Remove(this); }
	public void OnClick() { if (enabled) value = !value; }
}

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>(), deactivate = new List<GameObject>();
	public void Awake() { UIToggle t = GetComponent<UIToggle>(); if (t != null) EventDelegate.Add(t.onChange, Toggle); }
	public void Toggle() { if (UIToggle.current != null) FlToggle(UIToggle.current.value); }
	public void FlToggle(bool val)
	{
		foreach (GameObject go in activate) if (go != null) NGUITools.SetActive(go, val);
		foreach (GameObject go in deactivate) if (go != null) NGUITools.SetActive(go, !val);
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
	public static UIProgressBar current;
	public FillDirection fillDirection;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float amount = 1f;
	public float value
	{
		get { return amount; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (amount == v) return;
			amount = v;
			UIProgressBar prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

public class UISlider : UIProgressBar
{
	public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIScrollBar : UIProgressBar { }

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public UILabel label;
	public int characterLimit;
	public bool isSelected;
	public enum KeyboardType { Default }
	public KeyboardType keyboardType = KeyboardType.Default;
	public List<EventDelegate> onSubmit = new List<EventDelegate>(), onChange = new List<EventDelegate>();
	string typed = "", hint = "";
	// Shown in the label while the value is empty.
	public string defaultText
	{
		get { return hint; }
		set
		{
			hint = value;
			if (label != null && typed.Length == 0) label.text = value;
		}
	}
	public string text { get { return value; } set { this.value = value; } }
	public string value
	{
		get { return typed; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (typed == value) return;
			typed = value;
			if (label != null) label.text = value.Length > 0 ? value : defaultText;
			UIInput prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
	public void Submit()
	{
		UIInput prev = current;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = prev;
	}
}

public class UIPopupList : UIWidgetContainer { }
