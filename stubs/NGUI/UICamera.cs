// Stand-in for NGUI's UICamera (event state and notifications), a user-click helper, and UITooltip.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos, delta;
		public GameObject last, current, pressed;
		public bool touchBegan = true;
	}

	public LayerMask eventReceiverMask;

	public static GameObject hoveredObject;
	static GameObject mSelected;

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			Notify(old, "OnSelect", false);
			Notify(mSelected, "OnSelect", true);
		}
	}

	// No physics here: nothing is hit by a screen ray.
	public static bool Raycast(Vector3 inPos)
	{
		hoveredObject = null;
		return false;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// A user's tap on go, as NGUI delivers it: OnPress(true), selection, OnPress(false), OnClick.
public static class UIClick
{
	public static bool click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		UICamera.hoveredObject = go;
		UICamera.Notify(go, "OnPress", true);
		UICamera.selectedObject = go;
		UICamera.Notify(go, "OnPress", false);
		UICamera.Notify(go, "OnClick", null);
		return true;
	}
}

public class UITooltip : MonoBehaviour
{
	protected static UITooltip mInstance;

	public UILabel text;
	public UISprite background;
	protected Transform mTrans;
	protected float mTarget, mCurrent;
	protected Vector3 mPos, mSize = Vector3.zero;

	protected virtual void Awake() { mInstance = this; mTrans = transform; }
	protected virtual void OnDestroy() { if (mInstance == this) mInstance = null; }
	protected virtual void Start() { mCurrent = -1f; }

	protected virtual void Update()
	{
		if (mCurrent == mTarget) return;
		mCurrent = mTarget;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.alpha = mCurrent;
	}

	protected virtual void SetText(string tooltipText)
	{
		if (text != null && !string.IsNullOrEmpty(tooltipText))
		{
			mTarget = 1f;
			text.text = tooltipText;
			if (UICamera.hoveredObject != null) mPos = UICamera.hoveredObject.transform.localPosition;
			mTrans.localPosition = mPos;
		}
		else mTarget = 0f;
	}

	public static void ShowText(string tooltipText) { if (mInstance != null) mInstance.SetText(tooltipText); }
}
