// Stand-in for NGUI's NGUITools and NGUIText (hierarchy helpers, sounds, text encoding and wrapping).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSource;

	// one kept source plays every UI sound
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null) return null;
		if (mSource == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(go);
			mSource = go.AddComponent<AudioSource>();
		}
		// pitch is ignored in this stub, while NGUI sets the source's pitch before it plays the
		// clip.
		mSource.PlayOneShot(clip, volume);
		return mSource;
	}

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		attach(go, parent);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		if (prefab == null) return AddChild(parent);
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.name = prefab.name;
		attach(go, parent);
		return go;
	}

	static void attach(GameObject go, GameObject parent)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static T AddChild<T>(this GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		T w = AddChild<T>(go);
		w.depth = CalculateNextDepth(go);
		w.width = 100; w.height = 100;
		return w;
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		return c != null ? c : go.AddComponent<T>();
	}

	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	// A box collider that covers the widgets of go.
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static void SetActiveSelf(GameObject go, bool state) { if (go != null && go.activeSelf != state) go.SetActive(state); }

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
	}

	public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : FindInParents<T>(go.transform); }

	public static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	// the components on active objects, enabled or not
	public static T[] FindActive<T>() where T : Component
	{
		return Object.FindObjectsOfType<T>();
	}
}

public static class NGUIText
{
	public enum SymbolStyle { Colored }
	public enum Alignment { Left }

	// the text settings src gives before Update and WrapText
	public static int fontSize;
	public static float fontScale;
	public static int regionWidth, regionHeight;
	public static bool encoding;
	public static Font dynamicFont;
	public static float spacingX;
	public static SymbolStyle symbolStyle;
	public static int maxLines;
	public static Alignment alignment;
	static float glyphWidth, lineHeight;

	public static void Update()
	{
		// A fixed glyph width, half the scaled font size plus spacingX, stands in here for NGUI's
		// measurement of each glyph from the font. For example, with fontSize 20, fontScale 1 and
		// spacingX 0, each glyph is 10 wide, so WrapText allows regionWidth / 10 characters per
		// row.
		glyphWidth = fontSize * fontScale * 0.5f + spacingX;
		lineHeight = fontSize * fontScale;
	}

	// Wraps text into the region by whole words; returns false if it does not fit.
	public static bool WrapText(string text, out string finalText)
	{
		if (encoding) text = StripSymbols(text);
		int perLine = Mathf.Max(1, (int)(regionWidth / Mathf.Max(1f, glyphWidth)));
		int maxRows = Mathf.Max(1, (int)(regionHeight / Mathf.Max(1f, lineHeight)));
		if (maxLines > 0) maxRows = Mathf.Min(maxRows, maxLines);
		List<string> rows = new List<string>();
		foreach (string para in text.Split('\n'))
		{
			StringBuilder line = new StringBuilder();
			foreach (string word in para.Split(' '))
			{
				string w = word;
				if (line.Length > 0 && line.Length + 1 + w.Length > perLine) { rows.Add(line.ToString()); line.Clear(); }
				while (w.Length > perLine) { if (line.Length > 0) { rows.Add(line.ToString()); line.Clear(); } rows.Add(w.Substring(0, perLine)); w = w.Substring(perLine); }
				if (line.Length > 0) line.Append(' ');
				line.Append(w);
			}
			rows.Add(line.ToString());
		}
		bool fits = rows.Count <= maxRows;
		if (!fits) rows.RemoveRange(maxRows, rows.Count - maxRows);
		finalText = string.Join("\n", rows);
		return fits;
	}

	public static string EncodeColor(Color c) { return hex2(c.r) + hex2(c.g) + hex2(c.b); }

	static string hex2(float f) { return Mathf.RoundToInt(Mathf.Clamp01(f) * 255f).ToString("X2"); }

	static int hex(char ch)
	{
		if (ch >= '0' && ch <= '9') return ch - '0';
		if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
		return -1;
	}

	static bool isHex(string s, int offset, int n)
	{
		if (offset + n > s.Length) return false;
		for (int i = 0; i < n; i++) if (hex(s[offset + i]) < 0) return false;
		return true;
	}

	public static Color ParseColor(string text, int offset)
	{
		int r = (hex(text[offset]) << 4) | hex(text[offset + 1]);
		int g = (hex(text[offset + 2]) << 4) | hex(text[offset + 3]);
		int b = (hex(text[offset + 4]) << 4) | hex(text[offset + 5]);
		return new Color(r / 255f, g / 255f, b / 255f);
	}

	// Removes [rrggbb], [rrggbbaa], [-], [b], [i], [u], [s], [sub], [sup] and their closing tags.
	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				int end = text.IndexOf(']', i);
				if (end > i)
				{
					string tag = text.Substring(i + 1, end - i - 1);
					string t = tag.StartsWith("/") ? tag.Substring(1) : tag;
					if (t == "-" || t == "b" || t == "i" || t == "u" || t == "s" || t == "sub" || t == "sup" || t == "c"
						|| ((t.Length == 6 || t.Length == 8) && isHex(t, 0, t.Length)))
					{
						i = end;
						continue;
					}
				}
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}
}
