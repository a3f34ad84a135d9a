// Stand-in for NGUI's interactive controls: buttons, image button, button scale, toggle, progress bar, slider.
using System.Collections.Generic;
using UnityEngine;

// A button's widget takes the pressed colour while pressed, the disabled colour when it is enabled while off, else its default colour.
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal }

	public Color hover, pressed, disabledColor, defaultColor;
	public State state;

	public virtual bool isEnabled { get { return enabled; } }

	// the widget's own colour is the default one
	void Awake() { ResetDefaultColor(); }

	public void ResetDefaultColor() { UIWidget w = GetComponent<UIWidget>(); if (w != null) defaultColor = w.color; }

	void tint(Color c) { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = c; }

	protected virtual void OnEnable() { if (!isEnabled) tint(disabledColor); }
	protected virtual void OnPress(bool isPressed) { if (isEnabled) tint(isPressed ? pressed : defaultColor); }
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite, hoverSprite, pressedSprite;

	// a button whose collider is off takes no clicks
	public override bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return enabled && (c == null || c.enabled);
		}
	}

	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		UISprite sp = GetComponent<UISprite>();
		string name = isPressed && !string.IsNullOrEmpty(pressedSprite) ? pressedSprite : normalSprite;
		if (sp != null && isEnabled && !string.IsNullOrEmpty(name)) sp.spriteName = name;
	}

	protected virtual void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

// Shows the pressed sprite on its target while pressed, else the normal one.
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite, hoverSprite, pressedSprite;

	void show(string sprite) { if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite; }
	void OnEnable() { show(normalSprite); }
	void OnPress(bool isPressed) { if (enabled) show(isPressed ? pressedSprite : normalSprite); }
}

// Scales its target (itself unless set) by `pressed` while pressed; unset scales leave it as it is.
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = Vector3.one, pressed = Vector3.one;
	Vector3? normal;

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Transform t = tweenTarget != null ? tweenTarget : transform;
		if (normal == null) normal = t.localScale;
		t.localScale = isPressed ? Vector3.Scale(normal.Value, pressed) : normal.Value;
	}
}

// A checkbox, or with a group number one of a set where one is on. Its first state is applied, and announced through
// onChange, when it starts; each change after that is announced too, with `current` set to the toggle.
public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static readonly List<UIToggle> enabledToggles = new List<UIToggle>();

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool on, started;

	public bool value
	{
		get { return started ? on : startsActive; }
		set
		{
			if (!started) startsActive = value;
			else if (value != on && (value || group == 0)) apply(value);
		}
	}

	void OnEnable() { enabledToggles.Add(this); }
	void OnDisable() { enabledToggles.Remove(this); }
	void Start() { started = true; apply(startsActive); }
	void OnClick() { if (enabled) value = !value; }

	void apply(bool state)
	{
		if (state && group != 0)
			foreach (UIToggle t in enabledToggles.ToArray())
				if (t != this && t.group == group && t.started && t.on) t.apply(false);
		on = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, TopToBottom }

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public FillDirection fillDirection;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	// a value between 0 and 1; a change runs onChange
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar { }
