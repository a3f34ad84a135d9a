/*
 * Static helpers over SharpZipLib that write and read password-protected zip archives. saveToFile
 * and readFile store and recover one UTF-8 text entry, zipFiles packs files from disk, and the
 * unzip methods pull entries out either into memory or onto disk. Every archive opened or created
 * here has Zip64 turned off, and each zip object is made owner of its file stream so that closing
 * it also closes the file. Disk extraction sends every entry name through resolveEntryPath and
 * drops any entry that would land outside the target directory; the two IEnumerator variants do
 * this as Unity coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.Text;
using UnityEngine;

public class Zipper2 {

    /// <summary>
    /// Writes str as a single UTF-8 entry named entryName into a new archive at fileName, replacing
    /// any existing file. The entry's Size is the encoded byte count, not the character count: "é"
    /// is one character but two bytes.
    /// </summary>
    public static void saveToFile(String fileName, String str, String entryName, String password) {
        FileStream fs = File.Create(fileName);
        ZipOutputStream zos = new ZipOutputStream(fs);
        zos.SetLevel(7); // 0 - store only to 9 - means best compression
        zos.Password = password;
        zos.UseZip64 = UseZip64.Off;

        byte[] ba = Encoding.UTF8.GetBytes(str);
        ZipEntry ze = new ZipEntry(entryName);
        ze.Size = ba.Length;

        zos.PutNextEntry(ze);
        zos.Write(ba, 0, ba.Length);
        zos.CloseEntry();

        // save file
        zos.IsStreamOwner = true;
        // IsStreamOwner makes Close also close the FileStream from File.Create, so the finished
        // archive is written out and the file released.
        zos.Close();
    }
    
    public static String readFile(String fileName, String entryName, String password) {
        // The stream opened here is closed by the overload below, which sets IsStreamOwner before
        // closing the ZipFile.
        return readFile(File.OpenRead(fileName), entryName, password);
    }

    /// <summary>
    /// Returns the absolute path that entryName maps to under baseDirectory, or null when that path
    /// is not inside it; a null or empty base means the current directory. Example: base /data/out
    /// with entry ../x.txt resolves to /data/x.txt, which lacks the prefix /data/out/ and is
    /// rejected, while a/b.txt gives /data/out/a/b.txt and is kept.
    /// </summary>
    private static string resolveEntryPath(string baseDirectory, string entryName) {
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
        string fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
        // The trailing separator stops a sibling such as /data/outside from passing the prefix
        // test for /data/out; an entry that resolves to the base itself fails the test too.
        string prefix = basePath;
        if (!prefix.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
            !prefix.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
            prefix += Path.DirectorySeparatorChar;
        }
        if (!fullPath.StartsWith(prefix, StringComparison.Ordinal)) return null;
        return fullPath;
    }
    
    /// <summary>
    /// Reads entryName from the archive in strm and decodes it as UTF-8, or returns null if there
    /// is no such entry. Once the ZipFile exists, the finally block closes strm along with it, so
    /// callers cannot reuse the stream.
    /// </summary>
    public static String readFile(Stream strm, String entryName, String password) {
        ZipFile zf = null;
        try {
            zf = new ZipFile(strm);
            zf.Password = password;
            zf.UseZip64 = UseZip64.Off;

            ZipEntry ze = zf.GetEntry(entryName);
            if (ze == null) return null;
            Stream zipStream = zf.GetInputStream(ze);

            // The 1 KB array is only the copy chunk; the MemoryStream grows to hold the whole
            // entry.
            byte[] buffer1 = new byte[1024];
            MemoryStream mem = new MemoryStream(buffer1.Length);
            StreamUtils.Copy(zipStream, mem, buffer1);
            byte[] ba = mem.ToArray();
            buffer1 = null;
            mem.Close();
            mem = null;

            String str = System.Text.Encoding.UTF8.GetString(ba);
            ba = null;
            return str;
        } finally {
            if (zf != null) {
                zf.IsStreamOwner = true;
                zf.Close();
            }
        }
    }
    
    /// <summary>
    /// Creates zipFileName and adds each listed file that exists as one entry with its modification
    /// time and size; paths that do not exist are skipped without error. Entries take only the
    /// file's own name, so the directory part of each path is dropped. One 1 MB buffer serves every
    /// copy.
    /// </summary>
    public static void zipFiles(string zipFileName, string[] fileNames, string password = null) {
        ZipOutputStream zos = null;
        try {
            FileStream fs = File.Create(zipFileName);
            zos = new ZipOutputStream(fs);
            zos.SetLevel(7); // 0 - store only to 9 - means best compression
            zos.Password = password;
            zos.UseZip64 = UseZip64.Off;

            byte[] buffer = new byte[1024 * 1024]; // 1Mb
            foreach (string fileName in fileNames) {
                FileInfo fi = new FileInfo(fileName);
                if (!fi.Exists) continue;
                string fn = ZipEntry.CleanName(fi.Name);
                ZipEntry ze = new ZipEntry(fn);
                ze.DateTime = fi.LastWriteTime;
                ze.Size = fi.Length;
                zos.PutNextEntry(ze);
                using (FileStream fso = File.OpenRead(fileName)) {
                    StreamUtils.Copy(fso, zos, buffer);
                }
                zos.CloseEntry();
            }
        } finally {
            if (zos != null) {
                zos.IsStreamOwner = true;
                zos.Close();
            }
        }
    }

    /// <summary>
    /// Returns the named entry, or the first entry when entryName is null or empty, as a
    /// MemoryStream rewound to position 0; returns null if the entry is absent or is a directory.
    /// The data is copied out because the finally block closes the ZipFile and its file before the
    /// caller reads, and the caller owns the returned stream.
    /// </summary>
    public static Stream unzipFile(string zipFileName, string entryName = null, string password = null) {
        ZipFile zf = null;
        try {
            FileStream fs = File.OpenRead(zipFileName);
            zf = new ZipFile(fs);
            zf.UseZip64 = UseZip64.Off;
            // An empty password is treated as none, leaving the ZipFile's own setting untouched.
            if (!string.IsNullOrEmpty(password)) {
                zf.Password = password;
            }
            ZipEntry ze = null;
            if (!string.IsNullOrEmpty(entryName)) {
                ze = zf.GetEntry(entryName);
            } else {
                ze = zf[0];
            }
            if (ze == null || !ze.IsFile) {
                return null;
            }
            byte[] buffer = new byte[1024 * 1024]; // 1Mb
            Stream zipStream = zf.GetInputStream(ze);
            Stream destFs = new MemoryStream();
            StreamUtils.Copy(zipStream, destFs, buffer);
            destFs.Position = 0;
            return destFs;
        } finally {
            if (zf != null) {
                zf.IsStreamOwner = true;
                zf.Close();
            }
        }
    }

    /// <summary>
    /// Extracts every file entry under destinationDirectory, creating the entry's subfolders and
    /// overwriting existing files. Directory entries and entries that resolveEntryPath rejects are
    /// skipped.
    /// </summary>
    public static void unzipAllFiles(string zipFileName, string destinationDirectory, string password = null) {
        ZipFile zf = null;
        try {
            FileStream fs = File.OpenRead(zipFileName);
            zf = new ZipFile(fs);
            zf.UseZip64 = UseZip64.Off;
            if (!string.IsNullOrEmpty(password)) {
                zf.Password = password;
            }
            byte[] buffer = new byte[1024 * 1024]; // 1Mb

            foreach (ZipEntry ze in zf) {
                if (!ze.IsFile) continue; // Ignore directories

                String entryFileName = ze.Name;

                string fullZipToPath = resolveEntryPath(destinationDirectory, entryFileName);
                if (fullZipToPath == null) continue;
                string directoryName = Path.GetDirectoryName(fullZipToPath);
                if (!string.IsNullOrEmpty(directoryName)) {
                    Directory.CreateDirectory(directoryName);
                }
                // Unzip file in buffered chunks. This is just as fast as unpacking to a buffer the full size of the file, but does not waste memory.
                // The "using" will close the stream even if an exception occurs.
                using (Stream zipStream = zf.GetInputStream(ze))
                using (FileStream streamWriter = File.Create(fullZipToPath)) {
                    StreamUtils.Copy(zipStream, streamWriter, buffer);
                }
            }
        } finally {
            if (zf != null) {
                zf.IsStreamOwner = true;
                zf.Close();
            }
        }
    }

    /// <summary>
    /// Coroutine form of unzipAllFiles. It yields null after each chunk of up to 512 KB, so a Unity
    /// caller spreads the work over frames. The archive and the current output file stay open
    /// across yields, and the finally block closes the archive only when iteration ends or the
    /// enumerator is disposed.
    /// </summary>
    public static IEnumerator unzipAllFilesC(string zipFileName, string destinationDirectory, string password = null) {
        ZipFile zf = null;
        try {
            FileStream fs = File.OpenRead(zipFileName);
            zf = new ZipFile(fs);
            zf.UseZip64 = UseZip64.Off;
            if (!string.IsNullOrEmpty(password)) {
                zf.Password = password;
            }
            byte[] buffer = new byte[1024 * 512]; // 512kb

            foreach (ZipEntry ze in zf) {
                if (!ze.IsFile) continue; // Ignore directories

                String entryFileName = ze.Name;
                string fullZipToPath = resolveEntryPath(destinationDirectory, entryFileName);
                if (fullZipToPath == null) continue;
                string directoryName = Path.GetDirectoryName(fullZipToPath);
                if (!string.IsNullOrEmpty(directoryName)) {
                    Directory.CreateDirectory(directoryName);
                }
                // Write the entry in chunks, yielding after each one.
                using (Stream zipStream = zf.GetInputStream(ze))
                using (FileStream streamWriter = File.Create(fullZipToPath)) {
                    int n = 0;
                    while ((n = zipStream.Read(buffer, 0, buffer.Length)) > 0) {
                        streamWriter.Write(buffer, 0, n);
                        yield return null;
                    }
                    streamWriter.Flush();
                }
            }
        } finally {
            if (zf != null) {
                zf.IsStreamOwner = true;
                zf.Close();
            }
        }
    }

    /// <summary>
    /// Same chunked extraction, but an entry goes to texturesDirectory when
    /// AssetBundleManager.isImage returns true for its full name, subfolders included, and to
    /// destinationDirectory otherwise.
    /// </summary>
    public static IEnumerator unzipAllFilesByTypes(string zipFileName, string destinationDirectory, string texturesDirectory, 
      string password = null) {
        ZipFile zf = null;
        try {
            FileStream fs = File.OpenRead(zipFileName);
            zf = new ZipFile(fs);
            zf.UseZip64 = UseZip64.Off;
            if (!string.IsNullOrEmpty(password)) {
                zf.Password = password;
            }
            byte[] buffer = new byte[1024 * 512]; // 512kb

            foreach (ZipEntry ze in zf) {
                if (!ze.IsFile) continue; // Ignore directories

                String fileName = ze.Name;
                string destPath = AssetBundleManager.isImage(fileName) ?
                    texturesDirectory : destinationDirectory;
                string fullZipToPath = resolveEntryPath(destPath, fileName);
                if (fullZipToPath == null) continue;
                string directoryName = Path.GetDirectoryName(fullZipToPath);
                if (!string.IsNullOrEmpty(directoryName)) {
                    Directory.CreateDirectory(directoryName);
                }
                // Write the entry in chunks, yielding after each one.
                using (Stream zipStream = zf.GetInputStream(ze))
                using (FileStream streamWriter = File.Create(fullZipToPath)) {
                    int n = 0;
                    while ((n = zipStream.Read(buffer, 0, buffer.Length)) > 0) {
                        streamWriter.Write(buffer, 0, n);
                        yield return null;
                    }
                    streamWriter.Flush();
                }
            }
        } finally {
            if (zf != null) {
                zf.IsStreamOwner = true;
                zf.Close();
            }
        }
    }
}
