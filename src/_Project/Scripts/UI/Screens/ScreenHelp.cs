/*
 * Declares a screen with no behaviour beyond what ScreenParent provides.
 */
using UnityEngine;

public class ScreenHelp : ScreenParent
{
	public ScreenHelp()
	{
	}
}
