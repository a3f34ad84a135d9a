// Stand-in for NGUI's interactive controls: buttons, image button, button scale, toggle, progress bar, slider.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(0.88f, 1f, 0.5f, 1f);
	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
	public Color disabledColor = Color.grey;
	protected Color mDefaultColor = Color.white;
	protected State mState = State.Normal;
	protected bool mHovered;

	public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; } }
	public State state { get { return mState; } set { SetState(value); } }
	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void Awake() { if (tweenTarget == null) tweenTarget = gameObject; }

	public void ResetDefaultColor()
	{
		UIWidget w = target();
		if (w != null) mDefaultColor = w.color;
	}

	protected UIWidget target() { return tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null; }

	public virtual void SetState(State s)
	{
		mState = s;
		UIWidget w = target();
		if (w == null) return;
		w.color = s == State.Hover ? hover : s == State.Pressed ? pressed : s == State.Disabled ? disabledColor : mDefaultColor;
	}

	protected virtual void OnEnable() { SetState(isEnabled ? State.Normal : State.Disabled); }
	protected virtual void OnHover(bool isOver) { mHovered = isOver; if (isEnabled) SetState(isOver ? State.Hover : State.Normal); }
	protected virtual void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : mHovered ? State.Hover : State.Normal); }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite, hoverSprite, pressedSprite, disabledSprite;

	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value; else enabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	public override void SetState(State s)
	{
		base.SetState(s);
		UISprite sp = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
		if (sp == null) return;
		string name = s == State.Hover ? hoverSprite : s == State.Pressed ? pressedSprite : s == State.Disabled ? disabledSprite : normalSprite;
		if (string.IsNullOrEmpty(name)) name = normalSprite;
		if (!string.IsNullOrEmpty(name)) sp.spriteName = name;
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite, hoverSprite, pressedSprite, disabledSprite;

	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return enabled && (c == null || c.enabled); }
		set { Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; else enabled = value; show(value ? normalSprite : disabledSprite); }
	}

	void show(string sprite) { if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite; }
	void OnEnable() { show(isEnabled ? normalSprite : disabledSprite); }
	void OnHover(bool isOver) { if (isEnabled) show(isOver ? hoverSprite : normalSprite); }
	void OnPress(bool isPressed) { if (isEnabled) show(isPressed ? pressedSprite : normalSprite); }
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
	Vector3 mScale;
	bool mStarted, mHovered;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnDisable() { if (mStarted && tweenTarget != null) tweenTarget.localScale = mScale; }
	void OnHover(bool isOver) { if (enabled) { Start(); mHovered = isOver; tweenTarget.localScale = isOver ? Vector3.Scale(mScale, hover) : mScale; } }
	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Start();
		tweenTarget.localScale = isPressed ? Vector3.Scale(mScale, pressed) : mHovered ? Vector3.Scale(mScale, hover) : mScale;
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static readonly List<UIToggle> list = new List<UIToggle>();

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive = true, mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { if (!mStarted) startsActive = value; else if (group == 0 || value || !mIsActive) Set(value); }
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick() { if (enabled) value = !value; }

	void Set(bool state)
	{
		if (!mStarted) { startsActive = state; return; }
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group && t.mStarted && t.mIsActive) t.Set(false);
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public static UIProgressBar current;
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public FillDirection fillDirection = FillDirection.LeftToRight;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (Mathf.Approximately(v, mValue)) { mValue = v; return; }
			mValue = v;
			UIProgressBar prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar
{
	public float barSize = 1f;
}
