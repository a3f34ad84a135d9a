/*
 * Merges several localization text assets into one CSV when Execute is run from the component's
 * context menu. Each asset is parsed into a key-value dictionary, and each key's value is stored
 * in an array slot matching that asset's index. The output is a header row of KEY and the asset
 * names, then one quoted row per key, written to Assets/Resources/Localization.txt.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class CreateCSV : MonoBehaviour {
	public TextAsset[] assets;

	Dictionary<string, string> ReadDictionary (TextAsset asset)
	{
		ByteReader reader = new ByteReader(asset);
		return reader.ReadDictionary();
	}

	void Assign(Dictionary<string, string[]> full, string key, string value, int index, int max)
	{
		if (!full.ContainsKey(key)) {
			// The array is sized to the asset count, so slots for assets that lack the key stay
			// null.
			full[key] = new string[max];
		}

		full[key][index] = value;
	}

	[ContextMenu("Execute")]
	public void Execute ()
	{
		Dictionary<string, string[]> full = new Dictionary<string, string[]>();

		for(int i = 0, imax = assets.Length; i < imax; ++i) {
			TextAsset asset = assets[i];
			Dictionary<string,string> local = ReadDictionary(asset);

			foreach(KeyValuePair<string, string> kv in local) {
				Assign(full, kv.Key, kv.Value, i, imax);
			}
		}

		
		StringWriter sb = new StringWriter();
		sb.Write("KEY");
		for(int i = 0, imax = assets.Length; i< imax; ++i) {
			// Asset names in the header are written without quotes.
			sb.Write("," + assets[i].name);
		}

		sb.Write("\n");
		foreach(KeyValuePair<string, string[]> kv in full)
		{
			sb.Write("\""+kv.Key.Replace("\"", "\"\"")+"\"");

			for(int i = 0, imax = assets.Length; i <imax; ++i) {
				string v = kv.Value[i];
				if(string.IsNullOrEmpty(v)) {
					// A missing value falls back to the key; for example, if key Hello is absent
					// from the second asset, that column reads Hello.
					v = kv.Key;
				}
				// Quotes are doubled for CSV, and newlines become the two characters backslash and
				// n, so each row stays on one line.
				sb.Write(",\"" + v.Replace("\"", "\"\"").Replace("\n", "\\n")+"\"");
			}

			sb.Write("\n");
		}


		StreamWriter sw = new StreamWriter("Assets/Resources/Localization.txt", false, Encoding.UTF8);
		sw.Write(sb.ToString());
		sw.Flush();

		sw.Close();
	}
}
