using UnityEngine;

/// <summary>
/// Unlike other components in NGUI, here is the tween that follows object anchor component
/// </summary>

[AddComponentMenu("NGUI/Tween/Offset")]
public class TweenOffset : UITweener
{
	public Vector2 from;
	public Vector2 to;

	Transform mTrans;
	UIAnchor  mAnchor;

	/// <summary>
	/// Without a UIAnchor, reads return zero and writes are ignored.
	/// </summary>
	public Vector2 offset
	{
		get
		{
			if (mAnchor != null)
			{
				return mAnchor.relativeOffset;
			}
			return Vector2.zero;
		}
		set
		{
			if (mAnchor != null)
			{
				mAnchor.relativeOffset = value;				
			}
		}
	}

	void Awake ()
	{
		mAnchor = GetComponent<UIAnchor>();
	}

	/// <summary>
	/// Linear blend. Factor 0.25 from (0,0) to (4,8) gives (1,2).
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { offset = from * (1f - factor) + to * factor; }

	/// <summary>
	/// Start the tweening process.
	/// </summary>

	static public TweenOffset Begin (GameObject go, float duration, Vector2 offset)
	{
		TweenOffset comp = UITweener.Begin<TweenOffset>(go, duration);
		// Starts from the current anchor offset, so the tween begins where the object is.
		comp.from = comp.offset;
		comp.to = offset;
		
		// A zero or negative duration jumps straight to the end value and disables the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
