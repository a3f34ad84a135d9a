// Stand-in for NGUI's NGUIMath and RealTime (bounds of widgets, rects between spaces, unscaled time).
using UnityEngine;

public static class NGUIMath
{
	static Vector3 toSpace(Transform space, Vector3 world) { return space != null ? space.InverseTransformPoint(world) : world; }

	static Bounds boundsOf(Transform relativeTo, Transform content, bool world)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.worldCorners)
			{
				Vector3 p = world ? c : toSpace(relativeTo, c);
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
				else b.Encapsulate(p);
			}
		}
		if (!any && world) b = new Bounds(content.position, Vector3.zero);
		return b;
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return boundsOf(trans, trans, false); }
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans) { return boundsOf(null, trans, true); }

	// Rect (xMin, yMin, xMax, yMax) that target covers, expressed in space (null = world).
	public static Vector4 RectIn(Transform target, Transform space)
	{
		UIWidget w = target.GetComponent<UIWidget>();
		UIPanel p = w == null ? target.GetComponent<UIPanel>() : null;
		Vector3[] corners = null;
		if (w != null) corners = w.worldCorners;
		else if (p != null && p.clipping != UIDrawCall.Clipping.None)
		{
			Vector4 r = p.finalClipRegion;
			float x0 = r.x - r.z * 0.5f, x1 = r.x + r.z * 0.5f, y0 = r.y - r.w * 0.5f, y1 = r.y + r.w * 0.5f;
			corners = new[] { target.TransformPoint(new Vector3(x0, y0)), target.TransformPoint(new Vector3(x1, y1)) };
		}
		else if (p != null) return ScreenRectIn(target, space);
		else
		{
			Bounds b = boundsOf(null, target, true);
			corners = new[] { b.min, b.max };
		}
		Vector4 res = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
		foreach (Vector3 c in corners)
		{
			Vector3 q = toSpace(space, c);
			res.x = Mathf.Min(res.x, q.x); res.y = Mathf.Min(res.y, q.y);
			res.z = Mathf.Max(res.z, q.x); res.w = Mathf.Max(res.w, q.y);
		}
		return res;
	}

	// The screen as a rect centred on the UI root of t, expressed in space.
	public static Vector4 ScreenRectIn(Transform t, Transform space)
	{
		Transform root = t.root;
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(t);
		if (uiRoot != null) root = uiRoot.transform;
		float hw = Screen.width * 0.5f, hh = Screen.height * 0.5f;
		Vector3 a = toSpace(space, root.TransformPoint(new Vector3(-hw, -hh)));
		Vector3 b = toSpace(space, root.TransformPoint(new Vector3(hw, hh)));
		return new Vector4(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
	}
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	/// <summary>
	/// This is Unity's scaled Time.deltaTime, so it slows or stops with Time.timeScale, unlike
	/// NGUI's RealTime.deltaTime, which is unscaled.
	/// </summary>
	public static float deltaTime { get { return Time.deltaTime; } }
}
