/*
 * Data holder for one mail entry: text, a date in milliseconds and two flags.
 */
using UnityEngine;

public class Mail {
	public string name;
	public long dateMillis;
	public bool inState = false;
	public string text;
	public bool unread = false;
}
