/*
 * On click, the button runs its onScale delegates if any exist and otherwise its onClick
 * delegates, and it ignores clicks while a tooltip is shown or the button is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISimpleButton : UnityEngine.MonoBehaviour {
	
	public Transform tweenTarget;
	
	[SerializeField] public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] public List<EventDelegate> onScale = new List<EventDelegate>();

	private bool mStarted;
	
	private bool mTooltip;
	
	public static UISimpleButton current;

	/// <summary>
	/// The button counts as enabled when the component is enabled and a collider exists and is
	/// enabled; setting the value toggles the collider, or the component itself when there is no
	/// collider.
	/// </summary>
	public virtual bool isEnabled
	{
		get
		{
			if (!base.enabled)
			{
				return false;
			}
			Collider col = base.collider;
			return col && col.enabled;
		}
		set
		{
			Collider col = base.collider;
			if (col != null)
			{
				col.enabled = value;
			}
			else
			{
				base.enabled = value;
			}
		}
	}

	private void Start ()
	{
		if (!this.mStarted)
		{
			this.mStarted = true;
			if (this.tweenTarget == null)
			{
				this.tweenTarget = base.transform;
			}
		}
	}

	protected virtual void OnClick ()
	{
		if (this.isEnabled && !mTooltip)
		{
			// current exposes this button to the delegates only while they run.
			UISimpleButton.current = this;
			
			if (onScale.Count > 0) {
				EventDelegate.Execute(onScale);
			} else {
				EventDelegate.Execute(onClick);
			}

			UISimpleButton.current = null;
		}
	}

	private void OnTooltip (bool show)
	{
		mTooltip = show;
	}
	
	public void addClickEvent(EventDelegate.Callback c)
	{
		EventDelegate.Add (onClick, c);
	}
	
	public void addScaleEvent(EventDelegate.Callback c)
	{
		EventDelegate.Add (onScale, c);
	}
	
	public void clearEvents()
	{
		onClick.Clear();
		onScale.Clear();
	}
}
