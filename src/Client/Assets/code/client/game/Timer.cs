/*
 * Shows the estimated server time as 24-hour "HH:mm" on the attached UILabel. It checks once a
 * second and rewrites the text only when the hour or minute differs from the stored value.
 */
using System;
using UnityEngine;


public class Timer : MonoBehaviour
{
	private UILabel mLabel ;
	private DateTime time;
	private DateTime serverTime;
	
	void Start()
	{
		if(mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			time = TimeConverter.currentServerTime();
		}
		InvokeRepeating ("checkTime", 0.0f, 1.0f);
	}
	
	private void checkTime()
	{
		serverTime = TimeConverter.currentServerTime();
		if(time.Minute!=serverTime.Minute || time.Hour != serverTime.Hour)
		{
			time = serverTime;
			mLabel.text = time.ToString("HH:mm");
		}
	}
}
