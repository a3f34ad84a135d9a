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

// A user's tap on go, as NGUI delivers it: OnPress(true), selection, OnPress(false), OnClick. None reaches an inactive object,
// a disabled collider, or a panel beneath a full-screen collider (the screen lock, a fade) of a panel drawn above it.
public static class UIClick
{
	// the depth of the outermost panel holding t (none: int.MinValue)
	static int depth(Transform t)
	{
		int d = int.MinValue;
		for (; t != null; t = t.parent) if (t.GetComponent<UIPanel>() != null) d = t.GetComponent<UIPanel>().depth;
		return d;
	}

	// the depth of the topmost full-screen collider's outermost panel: what lies in panels beneath it gets no click
	public static int cover()
	{
		int d = int.MinValue;
		foreach (BoxCollider b in Object.FindObjectsOfType<BoxCollider>())
			if (b.enabled && b.size.x >= Screen.width && b.size.y >= Screen.height) d = Mathf.Max(d, depth(b.transform));
		return d;
	}

	public static bool reaches(GameObject go, int cover)
	{
		Collider c = go == null ? null : go.GetComponent<Collider>();
		int d = go == null ? 0 : depth(go.transform);
		return go != null && go.activeInHierarchy && (c == null || c.enabled) && (d == int.MinValue || d >= cover);
	}

	public static bool click(GameObject go)
	{
		if (!reaches(go, cover())) return false;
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
