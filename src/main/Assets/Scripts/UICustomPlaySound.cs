/*
 * Plays an audio clip through NGUITools when the NGUI event chosen by trigger reaches this object;
 * for example, OnPress(false) plays it when trigger is OnRelease. Nothing plays while the
 * component is disabled, and the source from the last play is kept in source for subclasses.
 */
using UnityEngine;

public class UICustomPlaySound : MonoBehaviour
{
	public enum Trigger {
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;

	[Range(0.0f, 1.0f)]
	public float volume = 1f;

	[Range(0.0f, 2.0f)]
	public float pitch = 1f;

	protected AudioSource source;
	
	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut))
			{
				source = NGUITools.PlaySound(audioClip, volume, pitch);
			}
		}
	}
	
	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) ||
				(!isPressed && trigger == Trigger.OnRelease))
			{
				source = NGUITools.PlaySound(audioClip, volume, pitch);
			}
		}
	}
	
	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			source = NGUITools.PlaySound(audioClip, volume, pitch);
		}
	}
}
