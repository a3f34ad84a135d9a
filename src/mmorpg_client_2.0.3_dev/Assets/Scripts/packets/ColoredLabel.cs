/// <summary>
/// Pairs a label text with an integer color value.
/// </summary>
public class ColoredLabel {
	public int color;
	public string text;
}
