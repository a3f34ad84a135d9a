using UnityEngine;

public static class ScreenTools {

	/// <summary>
	/// Aspect ratio of the screen.
	/// </summary>
	public static float screenAspectRatio() {
		// Rounded to two decimals. For example, 1920x1080 gives 1.78 from 1.777.
		return Mathf.Round(1f * Screen.width / Screen.height * 100f)/100f;
	}

	/// <summary>
	/// Возвращает наибольший коэффициент, который нужно применить к текстуре для полного заполнения указаннной сетки или 1
	/// </summary>
	/// <param name="textureWidth">Texture width.</param>
	/// <param name="textureHeight">Texture height.</param>
	/// <param name="needWidth">Need width.</param>
	/// <param name="needHeight">Need height.</param>
	public static float getTextureScale(int textureWidth, int textureHeight, int needWidth, int needHeight) {
		// Fill: the larger ratio, so the texture covers both sizes. For example, 512x256 into
		// 1024x1024 gives max(2, 4) = 4.
		return textureWidth != needWidth || textureHeight != needHeight ? Mathf.Max((float)needWidth / textureWidth, (float)needHeight / textureHeight) : 1f;
	}

	/// <summary>
	/// Fit: the smaller ratio. For the same example it gives min(2, 4) = 2.
	/// </summary>
	public static float getTextureScaleToNearest(int textureWidth, int textureHeight, int needWidth, int needHeight) {
		return textureWidth != needWidth || textureHeight != needHeight ? Mathf.Min((float)needWidth / textureWidth, (float)needHeight / textureHeight) : 1f;
	}
}
