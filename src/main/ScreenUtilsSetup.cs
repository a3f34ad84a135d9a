/*
 * Scales layout numbers either by the current pixelSize or against an 800x480 reference screen.
 */
using System;
using UnityEngine;

public static class ScaleUtils {
	public static int scaledPosition( this int position ) {
		return (int)Math.Round(position * LocationSizeSetup.Instance.pixelSize);
	}
	/// <summary>
	/// Height scales against 480 and width against 800, so 100.scaledH() on a 720-pixel-high screen
	/// gives 150; Math.Round rounds .5 to the nearest even number.
	/// </summary>
	public static int scaledH( this int position ) {
		return (int)Math.Round(position * (float)Screen.height / 480);
	}
	public static int scaledW( this int position ) {
		return (int)Math.Round(position * (float)Screen.width / 800);
	}
	
	public static float scaledPosition( this float position ) {
		return position * LocationSizeSetup.Instance.pixelSize;
	}
	
	public static Vector4 scaledVector( this Vector4 positionVector ) {
		return positionVector * LocationSizeSetup.Instance.pixelSize;
	}
	public static Vector3 scaledVector( this Vector3 positionVector ) {
		return positionVector * LocationSizeSetup.Instance.pixelSize;
	}

	public static Vector2 scaledVector( this Vector2 positionVector ) {
		return positionVector * LocationSizeSetup.Instance.pixelSize;
	}
}
