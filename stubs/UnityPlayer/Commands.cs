// Stand-in for the player's touch screen: typed commands (screen, click, type, key, swipe, pause, resume, wait, quit) on the running game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Commands
{
	// runs one command line, returns what it prints
	public static string run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return "";
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp);
		string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		switch (cmd) {
		case "screen":
			return screen();
		case "click": {
			GameObject go = find(arg);
			if (go == null) return "not found: " + arg;
			string clicked = path(go);
			if (!clickable(go, UIClick.cover()) || !click(go)) return "not clickable: " + clicked;
			Host.RunFor(0.1f);
			return "clicked " + clicked;
		}
		case "type": {
			string name = arg, text = "";
			if (arg.StartsWith("\"") && arg.IndexOf('"', 1) > 0) {
				name = arg.Substring(1, arg.IndexOf('"', 1) - 1);
				text = arg.Substring(name.Length + 2).Trim();
			} else if (arg.IndexOf(' ') > 0) {
				name = arg.Substring(0, arg.IndexOf(' '));
				text = arg.Substring(name.Length + 1);
			}
			GameObject go = find(name);
			UIInput input = go != null ? go.GetComponentInChildren<UIInput>() : null;
			if (input == null) return "no input: " + name;
			string typed = path(input.gameObject);
			input.value = text;
			input.Submit();
			Host.RunFor(0.1f);
			return "typed " + typed;
		}
		case "key":
			if (arg != "escape") return "unknown key: " + arg;
			Host.PressKey(KeyCode.Escape);
			Host.RunFor(0.1f);
			return "pressed escape";
		case "swipe": {
			float[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
			if (xy.Length != 4) return "swipe <x0> <y0> <x1> <y1>";
			Host.Drag(new Vector3(xy[0], xy[1], 0), new Vector3(xy[2], xy[3], 0), 6);
			Host.RunFor(0.5f);
			return "swiped";
		}
		case "pause":
		case "resume":
			Host.Pause(cmd == "pause");
			Host.RunFor(0.1f);
			return cmd + "d";
		case "wait":
			Host.RunFor(float.Parse(arg, CultureInfo.InvariantCulture));
			return "";
		case "quit":
			Application.Quit();
			return "bye";
		default:
			return "unknown command: " + cmd + " (screen, click <name>, type <name> <text>, key escape, swipe <x0> <y0> <x1> <y1>, pause, resume, wait <s>, quit)";
		}
	}

	// the NGUI stand-in's tap: OnPress(true), OnPress(false), OnClick; false where no click reaches go
	public static bool click(GameObject go)
	{
		return UIClick.click(go);
	}

	static IEnumerable<GameObject> active()
	{
		List<GameObject> all = new List<GameObject>();
		foreach (GameObject root in Host.Roots()) collect(root.transform, all);
		return all;
	}

	static void collect(Transform t, List<GameObject> all)
	{
		if (!t.gameObject.activeInHierarchy) return;
		all.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++) collect(t.GetChild(i), all);
	}

	public static string path(GameObject go)
	{
		string p = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
		return p;
	}

	// an active GameObject by name, by the end of its path, or by its (or its child's) label text; clickable ones first;
	// "name#n" is the n-th clickable one of that name in screen order
	public static GameObject find(string name)
	{
		List<GameObject> all = active().ToList();
		int hash = name.LastIndexOf('#'), n, cover = UIClick.cover();
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) return all.Where(g => g.name == name.Substring(0, hash) && clickable(g, cover)).ElementAtOrDefault(n - 1);
		Func<GameObject, bool>[] tests = {
			g => g.name == name || path(g) == name || path(g).EndsWith("/" + name),
			g => label(g) == name || g.transform.childCount > 0 && Enumerable.Range(0, g.transform.childCount).Any(i => label(g.transform.GetChild(i).gameObject) == name),
		};
		foreach (Func<GameObject, bool> test in tests) {
			List<GameObject> found = all.Where(test).ToList();
			if (found.Count > 0) return found.FirstOrDefault(g => clickable(g, cover)) ?? found[0];
		}
		return null;
	}

	static string label(GameObject go)
	{
		UILabel l = go.GetComponent<UILabel>();
		return l != null && l.enabled ? l.text : null;
	}

	// a click reaches go (UIClick.cover() given) and does something: a button or listener with handlers, an enabled simple button, a toggle, or another project component
	// taking OnClick/OnPress, a click's sound aside
	static bool clickable(GameObject go, int cover)
	{
		if (!UIClick.reaches(go, cover)) return false;
		foreach (Component c in go.GetComponents<Component>()) {
			if (c is UIButton b) { if (b.onClick != null && b.onClick.Count > 0) return true; }
			else if (c is UISimpleButton s) { if (s.isEnabled) return true; }
			else if (c is UIEventListener l) { if (l.onClick != null) return true; }
			else if (c is UIToggle) return true;
			else if (c is MonoBehaviour && !(c is UICustomPlaySound) && c.GetType().Assembly != typeof(UIWidget).Assembly && c.GetType().Assembly != typeof(GameObject).Assembly
				&& (c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null
				|| c.GetType().GetMethod("OnPress", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)) return true;
		}
		return false;
	}

	// one line per active widget, input, toggle or clickable object, indented by the printed objects above it
	public static string screen()
	{
		StringBuilder sb = new StringBuilder();
		int cover = UIClick.cover();
		List<GameObject> clicks = active().Where(g => clickable(g, cover)).ToList();
		foreach (GameObject root in Host.Roots()) screen(root.transform, 0, sb, clicks);
		return sb.ToString().TrimEnd('\n');
	}

	static void screen(Transform t, int depth, StringBuilder sb, List<GameObject> clicks)
	{
		GameObject go = t.gameObject;
		if (!go.activeInHierarchy) return;
		string line = describe(go, clicks);
		if (line != null) sb.Append(new string(' ', depth * 2)).Append(line).Append('\n');
		for (int i = 0; i < t.childCount; i++) screen(t.GetChild(i), line != null ? depth + 1 : depth, sb, clicks);
	}

	// a clickable object sharing its name with others is shown as name#n, what `click` takes
	static string describe(GameObject go, List<GameObject> clicks)
	{
		StringBuilder sb = new StringBuilder();
		bool shown = false;
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null && w.enabled) {
			shown = true;
			if (w is UILabel l) sb.Append(" \"").Append((l.text ?? "").Replace("\n", "\\n")).Append('"');
			else if (w is UISprite s && !string.IsNullOrEmpty(s.spriteName)) sb.Append(" sprite:").Append(s.spriteName);
			else if (w is UITexture tx && tx.mainTexture != null) sb.Append(" texture:").Append(tx.mainTexture.name);
		}
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) { shown = true; sb.Append(" input:\"").Append(input.value).Append('"'); }
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null) { shown = true; sb.Append(toggle.value ? " [x]" : " [ ]"); }
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (bar != null) { shown = true; sb.Append(" ").Append(Mathf.RoundToInt(bar.value * 100)).Append('%'); }
		List<GameObject> same = clicks.Where(g => g.name == go.name).ToList();
		if (clicks.Contains(go)) { shown = true; sb.Append(" *"); }
		return shown ? go.name + (same.Count > 1 && same.Contains(go) ? "#" + (same.IndexOf(go) + 1) : "") + sb : null;
	}
}
