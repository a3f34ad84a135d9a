/*
 * Reads and writes a text table of asset records. Each record is one line of four
 * semicolon-separated columns: level, name, CRC and size, for example 2;ui;1234;2048. Lines that
 * start with # after trimming are skipped.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Text;

[System.Serializable]
public static class AssetTable {

	[System.Serializable]
	public class AssetRecord {
		
		public AssetRecord() {
		}

		public AssetRecord(int level, string name, uint crc, long size) {
			Level = level;
			Name = name;
			CRC = crc;
			Size = size;
		}

		public AssetRecord(string str) {
			// Throws when a row has fewer than four columns or a number column does not parse.
			// Columns past the fourth are ignored.
			string[] cols = str.Split(COLUMN_SEPARATOR);
			Level = int.Parse(cols[0].Trim());
			Name = cols[1].Trim();
			CRC = uint.Parse(cols[2].Trim());
			Size = long.Parse(cols[3].Trim());
		}

		public int Level { get; set; }
		public string Name { get; set; }
		public uint CRC { get; set; }
		public long Size { get; set; }

		public string toRow() {
			// Inverse of the string constructor, which trims each column when reading.
			return Level.ToString() + COLUMN_SEPARATOR + Name + COLUMN_SEPARATOR + CRC.ToString() + COLUMN_SEPARATOR + Size.ToString();
		}

		public override string ToString() {
			return string.Format("[AssetRecord: Level={0}, Name={1}, CRC={2}, Size={3}]", Level, Name, CRC, Size);
		}
	}
	
	public const char COLUMN_SEPARATOR = ';';
	public const char ROW_SEPARATOR = '\n';
	public const string COMMENT = "#";
	
	public static List<AssetRecord> createList(string str) {
		// Returns null, not an empty list, when the text has no non-empty rows.
		string[] rows = str.Split(new char[] { ROW_SEPARATOR }, System.StringSplitOptions.RemoveEmptyEntries);
		if( rows != null && rows.Length > 0 )
			return createList(rows);
		return null;
	}
	
	public static List<AssetRecord> createList(string[] strs) {
		List<AssetRecord> list = new List<AssetRecord>();
		foreach(string str in strs) {
			if( string.IsNullOrEmpty(str) )
				continue;
			
			string row = str.Trim();
			if( !string.IsNullOrEmpty(row) && !isComment(row) )
				list.Add(new AssetRecord(row));
		}
		return list;
	}
	
	public static bool isComment(string str) {
		return str.StartsWith(COMMENT);
	}
	
	public static void toFile(List<AssetRecord> list, string fileName) {
		// Overwrites the file, writing one toRow line per record in list order.
		using( StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8, 70 * 1024) ) {
			foreach(AssetRecord ar in list) {
				sw.WriteLine(ar.toRow());
			}
			sw.Close();
		}
	}
}
