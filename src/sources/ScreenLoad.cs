/*
 * Enumerates screen identifiers valued 0 to 5 by declaration order, with None at 4 rather than
 * last.
 */
using UnityEngine;

public enum ScreenLoad
{
	ScreenLocation,
	ScreenFight,
	ScreenFightResult,
	ScreenInit,
	None,
	ScreenSimulEnter
}
