/*
 * Describes a screen resolution. The three fixed presets carry index 0 to 2, while sizes built
 * with the public constructor keep index -1. The comparison operators require both width and
 * height to pass, so 800x480 > 720x480 is false while >= is true.
 */
using System;

[Serializable]
public class GSize {
	public static readonly GSize G480 = new GSize(0, 480, 320);
	public static readonly GSize G800 = new GSize(1, 800, 480);
	public static readonly GSize G720 = new GSize(2, 720, 480);
	
	public int index = -1;
	
	private int width;
	private int height;
	
	public GSize( int w, int h )
	{
		width = w;
		height = h;
	}
	
	private GSize( int index, int w, int h )
	{
		this.index = index;
		width = w;
		height = h;
	}
	
	/// <summary>
	/// A name containing 480 or 800 counts as size-specific and is accepted only if it contains
	/// this size's width, so G720 rejects "bg_800". A name containing neither number is accepted by
	/// every size.
	/// </summary>
	public bool acceptResource( string name ) {
		if (name.Contains(G480.width.ToString()) || name.Contains(G800.width.ToString())) {
			return name.Contains(width.ToString());
		}
		return true;
	}
	
	public int getWidht() {
		return width;
	}
	
	public int getHeight() {
		return height;
	}
	public override string ToString()
	{
		return string.Format("[GSize: index={0}, width={1}, height={2}]", index, width, height);
	}
	public static bool operator >(GSize val, GSize val1)
	{
		if (val.width > val1.width && val.height > val1.height)
			return true;
		return false;
	}

	public static bool operator <(GSize val, GSize val1)
	{
		if (val.width < val1.width && val.height < val1.height)
			return true;
		return false;
	}
	public static bool operator >=(GSize val, GSize val1)
	{
		if (val.width >= val1.width && val.height >= val1.height)
			return true;
		return false;
	}
	public static bool operator <=(GSize val, GSize val1)
	{
		if (val.width <= val1.width && val.height <= val1.height)
			return true;
		return false;
	}
}
