/*
 * In-memory ini document made of named sections, each a dictionary of trimmed key/value pairs. A
 * default section is always present and holds lines that come before any header. load skips blank
 * lines and lines starting with # or ;. It opens a section on a line starting with [ and otherwise
 * parses key=value into the current section. Lookups that miss log an error and return null.
 * ToString writes the default section's pairs without a header and every other section as [name]
 * plus its pairs, each item preceded by a newline.
 */
using System.Text;
using UnityEngine;
using System.IO;

[System.Serializable]
public class IniFile {
	/// <summary>
	/// Класс секции ini-файла
	/// </summary>
	[System.Serializable]
	public class Section {
		/// <summary>
		/// Bracket characters are stripped from both ends of a name, so the header [audio] becomes
		/// the section audio.
		/// </summary>
		private static readonly char[] trims = new char[] { IniFile.SECTION_START, IniFile.SECTION_END };
		
		private string sectionName;

		public Section(string sectionName) {
			Name = sectionName;
			keyValues = new System.Collections.Generic.Dictionary<string, KeyValue>(77);
		}
		
		public string Name { 
			get { 
				return sectionName; 
			}
			set { 
				if( !string.IsNullOrEmpty(value) ) {
					value = value.Trim();
					if( !string.IsNullOrEmpty(value) ) {
						// Throws when nothing is left after trimming whitespace and brackets, as
						// for null, blank or [].
						value = value.Trim(trims);
						if( !string.IsNullOrEmpty(value) ) {
							sectionName = value;
							return; //Success or exception
						}
					}
				}
				throw new System.Exception(string.Format("Invalid section name {0} (null or empty).", value));
			} 
		}

		private readonly System.Collections.Generic.Dictionary<string, KeyValue> keyValues;
		
		public int Count {
			get {
				return keyValues.Count;
			}
		}

		public void add(KeyValue keyValue) {
			// A pair with the same key replaces the earlier one.
			keyValues[keyValue.Key] = keyValue;
		}

		public void add(string keyValueString) {
			add(KeyValue.parse(keyValueString));
		}

		public void add(string key, string val) {
			add(new KeyValue(key, val));
		}

		public void add(string key, object val) {
			// val must not be null; its ToString text is stored.
			add(new KeyValue(key, val.ToString()));
		}

		public KeyValue getKeyValue(string key) {
			KeyValue kv = null;
			if( !keyValues.TryGetValue(key, out kv) ) {
				// A missing key is logged and null is returned, which getValue passes on.
				UnityEngine.Debug.LogError(string.Format("Section {0} not contains key {1}.", nameToString(), key));
			}
			return kv;
		}

		public string getValue(string key) {
			KeyValue kv = getKeyValue(key);
			return kv != null ? kv.Value : null;
		}
		
		public bool contains(string key) {
			return keyValues.ContainsKey(key);
		}
		
		public void clear() {
			keyValues.Clear();
		}

		public override string ToString() {
			StringBuilder sb = new StringBuilder(777);
			toStringBuilder(sb);
			return sb.ToString();
		}
		
		public void valuesToStringBuilder(StringBuilder sb) {
			foreach(System.Collections.Generic.KeyValuePair<string, KeyValue> kvp in keyValues) {
				sb.Append(IniFile.LINE_BREAK).Append(kvp.Value.ToString());
			}
		}

		public void toStringBuilder(StringBuilder sb) {
			sb.Append(IniFile.LINE_BREAK).Append(nameToString());
			if( keyValues.Count > 0 ) {
				valuesToStringBuilder(sb);
			}
		}

		private string nameToString() {
			return IniFile.SECTION_START + sectionName + IniFile.SECTION_END;
		}
	}
	
	/// <summary>
	/// Класс пары ключ/значение
	/// </summary>
	[System.Serializable]
	public class KeyValue {
		private static readonly char[] separators = new char[] {IniFile.KEY_VALUE_SEPARATOR};
		
		private string key;
		private string val;
		
		public KeyValue(string key, string val) {
			Key = key;
			Value = val;
		}
		
		public string Key { 
			get { 
				return key; 
			}
			set { 
				// Keys are trimmed; a null or blank key throws.
				if( !string.IsNullOrEmpty(value) ) {
					value = value.Trim();
					if( !string.IsNullOrEmpty(value) ) {
						key = value;
						return; //Success or exception
					}
				}
				throw new System.Exception(string.Format("Invalid key {0} (null or empty).", value));
			} 
		}
		
		public string Value { 
			get { 
				return val; 
			}
			set { 
				// A null value becomes empty and other values are trimmed, so Value is never null.
				if( null == value ) {
					val = string.Empty;
				}
				else {
					val = value.Trim();
				}
			} 
		}
		
		private static string checkString(string str) {
			string checkedStr = null;
			if( !string.IsNullOrEmpty(str) ) {
				checkedStr = str.Trim();
			}
			if( !string.IsNullOrEmpty(checkedStr) ) {
				return checkedStr;
			}
			throw new System.Exception("Invalid key or value (null or empty).");
		}

		public static KeyValue parse(string str) {
			// Splits at the first = only: a=b=c gives key a and value b=c, and a line with no =
			// gives an empty value.
			string[] toks = str.Split(separators, 2, System.StringSplitOptions.None);
			string key = toks.Length > 0 ? toks[0] : string.Empty;
			string val = toks.Length > 1 ? toks[1] : string.Empty;
			return new KeyValue(key, val);
		}

		public override string ToString() {
			// Writes no spaces around =, which parse accepts because both sides are trimmed.
			return key + IniFile.KEY_VALUE_SEPARATOR + val;
		}
	}
	
	public const char KEY_VALUE_SEPARATOR = '=';
	public const char SECTION_START = '[';
	public const char SECTION_END = ']';
	public const char LINE_BREAK = '\n';
	public static readonly string[] COMMENTS = new string[] {"#", ";"};
	private const string DEFAULT_SECTION_NAME = "__root__";
	
	private readonly System.Collections.Generic.Dictionary<string, Section> sections;
	
	public IniFile() {
		sections = new System.Collections.Generic.Dictionary<string, Section>(77);
		// Default, isDefaul and lines before the first header rely on this section existing.
		add(DEFAULT_SECTION_NAME); //Default section for string without section name.
	}

	public int SectionsCount {
		get {
			return sections.Count;
		}
	}
	
	public Section Default {
		get {
			return getSection(DEFAULT_SECTION_NAME);
		}
	}

	public Section getSection(string sectionName) {
		// Null or empty names map to the default section; other names are trimmed before lookup.
		string name = !string.IsNullOrEmpty(sectionName) ? sectionName.Trim() : DEFAULT_SECTION_NAME;
		Section section = null;
		if( !sections.TryGetValue(name, out section) ) {
			UnityEngine.Debug.LogError(string.Format("{0} not contains section {1}", GetType(), sectionName));
		}
		return section;
	}
	
	public bool containsSection(string sectionName) {
		return sections.ContainsKey(sectionName);
	}
	
	public void add(Section section) {
		Section current = null;
		// A replaced section is emptied first, so anyone still holding it sees no keys. A repeated
		// header in a loaded file therefore drops the pairs read under the earlier one.
		if( sections.TryGetValue(section.Name, out current) ) {
			current.clear();
		}
		sections[section.Name] = section;
	}
	
	public Section add(string sectionName) {
		Section section = new Section(sectionName);
		add(section);
		return section;
	}
	
	public void add(string sectionName, string key, string val) {
		// A missing section is created here after getSection has logged its error.
		Section section = getSection(sectionName);
		if( section == null ) {
			section = add(sectionName);
		}
		section.add(key, val);
	}
	
	public void add(string sectionName, string key, object val) {
		add(sectionName, key, val.ToString());
	}

	public string getValue(string sectionName, string key) {
		Section section = getSection(sectionName);
		return section != null ? section.getValue(key) : null;
	}

	public void clear() {
		foreach( System.Collections.Generic.KeyValuePair<string, Section> kvp in sections ) {
			kvp.Value.clear();
		}
		sections.Clear();
		// Re-adds the default section so the document never lacks one.
		add(DEFAULT_SECTION_NAME); //Add default section
	}

	public override string ToString() {
		StringBuilder sb = new StringBuilder(777);
		toStringBuilder(sb);
		return sb.ToString();
	}
	
	protected void toStringBuilder(StringBuilder sb) {
		foreach( System.Collections.Generic.KeyValuePair<string, Section> kvp in sections ) {
			// The default section contributes only its pairs, with no header.
			if( !isDefaul(kvp.Value) ) {
				kvp.Value.toStringBuilder(sb);
			}
			else {
				kvp.Value.valuesToStringBuilder(sb);
			}
		}
	}
	
	public void load(TextAsset textAsset) {
		// Lines are trimmed, which also removes a trailing carriage return from CRLF endings.
		string[] lines = textAsset.text.Split(new char[] { IniFile.LINE_BREAK }, System.StringSplitOptions.RemoveEmptyEntries);
		// Loading adds to whatever is already present; nothing is cleared first.
		Section currentSection = Default;
		foreach(string str in lines) {
			string line = str.Trim();
			if( string.IsNullOrEmpty(line) )
				continue;
			if( isComment(line) ) 
				continue;
			if( isSection(line) ) {
				// The whole header, brackets included, goes to Section, which strips them.
				currentSection = add(line);
			}
			else {
				// A line without = becomes a key with an empty value; a line starting with =
				// throws because its key is empty.
				currentSection.add(line);
			}
		}
	}
	
	public void load(string filePath) {
		using(StreamReader sr = new StreamReader(filePath, Encoding.UTF8)) {
			Section currentSection = Default;
			while( sr.Peek() > 0 ) {
				string str = sr.ReadLine();
				string line = str.Trim();
				if( string.IsNullOrEmpty(line) ) {
					continue;
				}
				if( isComment(line) ) { 
					continue;
				}
				if( isSection(line) ) {
					currentSection = add(line);
				}
				else {
					currentSection.add(line);
				}
			}
			sr.Close();
		}
	}

	public void save(string filePath) {
		// Writes the ToString text as UTF-8, replacing any existing file.
		File.WriteAllText(filePath, ToString(), Encoding.UTF8);
	}
	
	public static bool isDefaul(Section section) {
		return DEFAULT_SECTION_NAME.Equals(section.Name);
	}
	
	public static bool isComment(string str) {
		foreach(string com in IniFile.COMMENTS) {
			if( str.StartsWith(com) ) {
				return true;
			}
		}
		return false;
	}
	
	public static bool isSection(string str) {
		// Only the first character is tested; a closing ] is not required.
		return str.StartsWith(IniFile.SECTION_START.ToString());
	}
}
