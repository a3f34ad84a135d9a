/*
 * Downloads the asset bundle table to the temporary download folder, trying the configured hosts
 * in turn. A download goes to a .tbltmp file and is renamed to .tbl only on success, so a partial
 * file never replaces the existing table. Callers poll Working until the completion handler clears
 * it. Static helpers give the final path, test for it, refresh it when it is older than three
 * hours, or copy a table bundled in Resources over it.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;
using System.ComponentModel;

public class LoadAssetTable
{
    private static readonly String fileName = "AssetBundlesTable.tbl";
    private const String extTmp = ".tbltmp";
    private const String ext = ".tbl";
    private const String fName = "AssetBundlesTable";

    private String localFileName;
    private int prefixNum;
    private Uri uri;
    private WebClient webClient;
    private int count;
    private bool working;
    public bool Working {
        get {
            return working;
        }
    }

    public LoadAssetTable()
    {
        working = true;
        prefixNum = -1;
        setLocalFileName();

        webClient = new EpicWebClient(10000);
        webClient.DownloadFileCompleted += 
            new AsyncCompletedEventHandler(
                (object sender, AsyncCompletedEventArgs e) =>
                {
                    Debug.Log(String.Format("Download complete {0}, {1}", sender, e));
                    if (e.Error != null)
                    {
                        Debug.LogException(e.Error);
                        if (count++ < AssetBundleManager.hosts.Length) {
                            download();
                            return;
                        } else {
                            Debug.LogError(String.Format("Can't download {0}.", fileName));
                        }
                    }
                    else if (!e.Cancelled)
                    {
                        FileInfo fi = new FileInfo(localFileName);
                        if (fi.Exists)
                        {
                            String toFileName = Path.ChangeExtension(localFileName, ext);
                            // The existing table is deleted first because FileInfo.MoveTo fails
                            // when the target already exists.
                            if (File.Exists(toFileName)) File.Delete(toFileName);

                            fi.MoveTo(toFileName);
                            Debug.Log(
                                String.Format("File {0} downloaded from {1} ({2} bytes).",
                                localFileName, uri, fi.Length)
                            );       
                        } else {
                            Debug.LogError(String.Format("File {0} not exists!", localFileName));
                        }
                    }
                    else
                    {
                        Debug.LogError(
                            String.Format("Download file {0} from {1} is cancelled.",
                            localFileName, uri)
                        );
                    } 
                    working = false;
                }
            );
    }

    public void download()
    {
        working = true;
        nextURL();
        webClient.DownloadFileAsync(uri, localFileName);
    }

    ~LoadAssetTable()
    {
        Debug.Log(String.Format("WebClient {0} disposed.", GetType()));
        if (webClient != null) webClient.Dispose();
    }

    private void setLocalFileName()
    {
        String fileName_tmp = Path.ChangeExtension(LoadAssetTable.fileName, extTmp);
        localFileName = Path.Combine(AssetBundleManager.tmpDownloadFolder, fileName_tmp);
        // Removes any temp file left from an earlier run.
        if (File.Exists(localFileName)) File.Delete(localFileName);
    }

    private void nextURL()
    {
        // prefixNum starts at -1, so the first call picks host 0; past the last host it wraps back
        // to 0.
        prefixNum++;
        if (prefixNum < 0 || prefixNum >= AssetBundleManager.hosts.Length)
        {
            prefixNum = 0;
        }
        String urlPrefix = AssetBundleManager.getURLPrefix(prefixNum);
        String address = urlPrefix + fileName;
        uri = new Uri(address);
    }

    public static LoadAssetTable load()
    {
        LoadAssetTable la = null;
        String localFileName = LoadAssetTable.getLocalFileName();
        FileInfo fi = new FileInfo(localFileName);
        // Downloads only when the table is missing or was last written more than three hours ago;
        // otherwise it returns null, which callers treat as done.
        if (!fi.Exists || fi.LastWriteTimeUtc.AddHours(3.0).CompareTo(DateTime.UtcNow) < 0) {
            la = new LoadAssetTable();
            la.download();
        }
        return la;
    }

    public static String getLocalFileName()
    {
        return Path.Combine(AssetBundleManager.tmpDownloadFolder, LoadAssetTable.fileName);
    }

    public static bool exists()
    {
        return File.Exists(LoadAssetTable.getLocalFileName());
    }

    public static bool loadFromResources()
    {
        bool result = false;
        TextAsset asset = Resources.Load<TextAsset>(fName);
        if (asset != null)
        {
            String localFileName = LoadAssetTable.getLocalFileName();
            if (File.Exists(localFileName)) File.Delete(localFileName);
            File.WriteAllText(localFileName, asset.text);
            // True only if a bundled table exists and the file is present after writing.
            result = File.Exists(localFileName);
        }
        return result;
    }

}
