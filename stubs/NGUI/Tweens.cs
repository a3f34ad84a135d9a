// Stand-in for NGUI's UITweener (base of tweens): from Begin on, it eases a factor from 0 to 1 and back over each duration and hands it to OnUpdate.
using UnityEngine;

// src's only tween (the compass arrows) asks for an eased-out ping-pong; that is the one kind here.
public abstract class UITweener : MonoBehaviour
{
	public enum Method { EaseOut }
	public enum Style { PingPong }

	public Method method;
	public Style style;
	public float duration;
	float elapsed;

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0f ? elapsed / duration % 2f : 1f;
		Sample(t > 1f ? 2f - t : t, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Clamp01(factor);
		OnUpdate(1f - (1f - f) * (1f - f), isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.elapsed = 0f;
		tween.enabled = true;
		return tween;
	}
}
