/*
 * Fades an NGUI panel's alpha in over half a second and then, in two-way mode, back out,
 * destroying its GameObject when the fade-out reaches zero. begin starts the fade-in, beginUnDark
 * starts the fade-out directly, and action runs once the fade-in completes.
 */
using System;
using UnityEngine;

public class DarkAndTransparent : UnityEngine.MonoBehaviour {
	
	public delegate void Action();
	
	private UIPanel panel;
	
	private int direction;
	
	private readonly float timeToSwitch = 0.5f;
	
	/// <summary>
	/// DateTime ticks are 100 ns, so there are 10,000,000 per second; the half-second fade spans
	/// 5,000,000 ticks, and 2,500,000 elapsed ticks give alpha 0.5.
	/// </summary>
	private readonly int timeCoef = 10000000;
	
	private long actionTimeStart;

	public Action action;

	private bool modeTwoWay = true;

	private DateTime now;

	private void Start ()
	{
		this.panel = base.GetComponent<UIPanel>();
	}

	private void Update ()
	{
		if (direction != 0)
		{
			now = System.DateTime.Now;
			
			if (direction > 0)
			{
				this.panel.alpha = 1L * (now.Ticks - actionTimeStart) / (timeToSwitch * timeCoef);
				
				if (this.panel.alpha >= 1f)
				{
					if (modeTwoWay)
					{
						this.direction = -1;
						
						this.actionTimeStart = now.Ticks;
					}
					else
					{
						this.direction = 0;
						
						base.enabled = false;
					}
					
					if (this.action != null)
					{
						this.action();
					}
				}
			}
			else
			{
				this.panel.alpha = 1f * (timeToSwitch * timeCoef - (now.Ticks - actionTimeStart)) / (timeToSwitch * timeCoef);

				if (this.panel.alpha <= 0f)
				{
					this.direction = 0;

					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
		}
	}

	public void begin (bool oneWay)
	{
		this.direction = 1;

		this.actionTimeStart = System.DateTime.Now.Ticks;
		this.modeTwoWay = !oneWay;
		
		base.enabled = true;
	}

	public void beginUnDark ()
	{
		this.direction = -1;
		
		this.actionTimeStart = System.DateTime.Now.Ticks;
		
		base.enabled = true;
	}
}
