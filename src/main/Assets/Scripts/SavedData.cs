/*
 * Base for records that persist as text. A subclass writes itself out through ToString and
 * restores itself in setFromString, using SEP between fields and ARRAY_SEP inside array values,
 * while STR_SEP joins whole records. Lists of records are joined into one string and stored
 * through Zipper2 as a single password-protected entry under Unity's persistent data path. The
 * read methods split that text back into one string per record.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

[Serializable]
public abstract class SavedData {
    private const string magic = "Zalvitro3Zalvitro";
    private const string entryName = "EP_Zalvitro";
    public const Char STR_SEP = '\n';
    protected const Char SEP = (Char) 1;
    protected const Char ARRAY_SEP = (Char) 2;

    public abstract void setFromString(String str);

    public static string[] stringToArray(String str) {
        return str.Split(SavedData.SEP);
    }

    /// <summary>
    /// Records are joined with STR_SEP and no trailing separator, and an empty list gives an empty
    /// string.
    /// </summary>
    public static String listToString<T>(List<T> list) where T : SavedData {
        StringBuilder sb = new StringBuilder(777);
        int jj = 0;
        foreach(SavedData sd in list) {
            if (jj++ > 0) sb.Append(SavedData.STR_SEP);
            sb.Append(sd.ToString());
        }
        return sb.ToString();
    }

    public static void saveToFile(String str, String fileName) {
        string fullFileName = getFullFileName(fileName);
        try  {
            Zipper2.saveToFile(fullFileName, str, entryName, magic);
        } catch (Exception ex) {
            UnityEngine.Debug.LogError("Can't save file " + fullFileName + ".\n" + ex.Message);
        }
    }    

    public static String[] readFromFile(String fileName) {
        return SavedData.readFromFile(fileName, StringSplitOptions.RemoveEmptyEntries);
    }
    
    /// <summary>
    /// Returns null when the file does not exist or when reading fails. A missing entry also ends
    /// here: readFile returns null, Split then throws, and the catch logs it.
    /// </summary>
    public static String[] readFromFile(String fileName, StringSplitOptions mode) {
        string fullFileName = getFullFileName(fileName);
        FileInfo fi = new FileInfo(fullFileName);
        if (fi != null && fi.Exists) {
            try {
                String str = Zipper2.readFile(fullFileName, entryName, magic);
                String[] arr = str.Split(new Char[] { SavedData.STR_SEP }, mode);
                return arr;
            } catch (Exception ex) {
                UnityEngine.Debug.LogError(ex);
                return null;
            }
        }
        return null;
    }

    public static String[] readFromStream(Stream stream) {
        try {
            string str = Zipper2.readFile(stream, entryName, magic);
            return str.Split(new Char[] { SavedData.STR_SEP }, StringSplitOptions.RemoveEmptyEntries);
        } catch (Exception ex) {
            UnityEngine.Debug.LogError(ex);
            return null;
        }
    }
    
    public static String getFullFileName(String fileName) {
        return getPersistentPath() + '/' + fileName;
    }

    public static string getPersistentPath() {
        return UnityEngine.Application.persistentDataPath;
    }

    public static string arrayToString(string []strings) {
        StringBuilder sb = new StringBuilder(777);
        foreach(string str in strings) {
            // A separator is added only once the builder holds text, so leading empty strings
            // leave no mark: {"", "a"} gives just "a".
            if (sb.Length > 0) sb.Append(SavedData.ARRAY_SEP);
            sb.Append(str);
        }
        return sb.ToString();
    }

    public static string arrayToString(int []ints) {
        StringBuilder sb = new StringBuilder(777);
        foreach(int i in ints) {
            if (sb.Length > 0) sb.Append(SavedData.ARRAY_SEP);
            sb.Append(i);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Empty pieces are dropped before parsing. "" gives an empty array, and "1" + ARRAY_SEP + "23"
    /// gives {1, 23}; a non-numeric piece makes int.Parse throw.
    /// </summary>
    public static int[] stringToIntArray(String str) {
        String[] s = str.Split(new Char[] { SavedData.ARRAY_SEP }, StringSplitOptions.RemoveEmptyEntries);
        int[] a = new int[s.Length];
        for(int i=0; i<a.Length; i++) a[i] = int.Parse(s[i]);
        return a;
    }

    /// <summary>
    /// Unlike stringToIntArray this keeps empty pieces, so an empty string yields one empty
    /// element.
    /// </summary>
    public static String[] stringToStringArray(String str) {
        return str.Split(SavedData.ARRAY_SEP);
    }
}
