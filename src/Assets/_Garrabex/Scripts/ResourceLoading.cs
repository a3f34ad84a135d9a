/*
 * Downloads and installs the missing asset bundles handed over by MissingAssetBundles, then
 * returns to the Start scene. Start waits for settings, UI and background, loads the record of
 * installed bundle CRCs and launches download(). For each record, download() first tries to copy
 * the zip from streaming assets and otherwise fetches it over HTTP with host failover, then queues
 * the zip. A separate unzip() coroutine drains that queue, extracting each zip and recording its
 * CRC. Progress goes to a ProgressWindow, errors to a retry-or-exit dialog, and Escape to an exit
 * dialog.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SocialPlatforms;

public class ResourceLoading : EpicMightMonoBehaviour
{
    public static ResourceLoading find() {
        return find<ResourceLoading>("Main");
    }

    /// <summary>
    /// The list travels in a MissingAssetBundles object that survives the scene change; Start in
    /// the new scene picks it up.
    /// </summary>
    public static void downloadAssetBundles(List<AssetTable.AssetRecord> list) {

        MissingAssetBundles.create(list);

        Application.LoadLevel("ResourceLoading");
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            exitPrompt();
        }
    }

    private void exitPrompt() {
        // Disabling the component stops Update, so holding Escape does not open more windows;
        // continueProcess enables it again.
        enabled = false;
        MessageWindow.create("exit_msg_text", "Continue", "exit", 
            new EventDelegate.Callback(continueProcess), 
            new EventDelegate.Callback(exit)
        );
    }

    void exit() {
        StopAllCoroutines();
        // Removes the persistent GUI created by CheckResourcesLocal.initGui, which would otherwise
        // outlive the scene change.
        GameObject m = GameObject.Find("UI Root 2D Resources");
        if (m != null) {
            Destroy(m);
        }
        Application.LoadLevel("Exit");
    }

    void continueProcess() {
        MessageWindow.destroy();
        enabled = true;
    }

    private string httpPrefix;
    private int prefixNum;
    private IniFile uploadedAssetBundlesInfo;
    private List<AssetTable.AssetRecord> downloadList;
    private List<UnzipData> zips;

    /// <summary>
    /// totalSize is kept in kilobytes and currentSize in bytes; showProgress converts the latter.
    /// </summary>
    private long totalSize;
    private long currentSize;
    private int totalCount;
    private int current;

    private HttpResumableFileDownload http;
    private ProgressWindow progressWindow;
    private String localFileName;
    private String remoteFileName;

    public GameObject guiPrototype;

    public IEnumerator download() {
        if (downloadList == null || downloadList.Count == 0) {
            yield break;
        }

        totalCount = downloadList.Count;
        current = 0;
        totalSize = 0;
        currentSize = 0;
        int minLevel = CheckResourcesLocal.getListLevelMin(downloadList);
        int maxLevel = CheckResourcesLocal.getListLevelMax(downloadList);
        foreach (AssetTable.AssetRecord record in downloadList) {
            totalSize += record.Size;
        }
        // Records of 3,000,000 and 1,500,000 bytes give 4,500,000 bytes, stored as 4394 KB.
        totalSize = toKilobytes(totalSize);

        // The unzip worker runs alongside the downloads and removes each queued zip once it is
        // installed.
        StartCoroutine(unzip());

        yield return StartCoroutine(createInfoWindow());
        progressWindow.setCount(current, totalCount);
        showProgress(currentSize);

        DateTime startTime = DateTime.Now;
        if (downloadList.Count > 0) {
            HardwareWrapper.sendGAEvent("Resources", "Loading", "Start: " + minLevel + "-" + maxLevel);
        }
        foreach (AssetTable.AssetRecord record in downloadList) {

            current++;
            progressWindow.setCount(current, totalCount);

            yield return StartCoroutine(downloadFile(record));
            // http is null when the zip came from streaming assets; that path has already added
            // its size in extractFile.
            if (http != null) {
                // On a network error the next host is tried. prefixNum is not reset between
                // records, so over the whole run each host after the first is tried at most once:
                // with 3 hosts, at most hosts 1 and 2.
                while (http.Exception != null && http.Exception is System.Net.WebException && prefixNum < AssetBundleManager.hosts.Length - 1)
                {
                      setHttpPrefix();
                      yield return StartCoroutine(downloadFile(record));
                }
                if (http.Exception != null) {
                    yield return null;
                    onException(http.Exception);
                    yield break;
                }
                // A size mismatch gets one more download; if that also fails, the error, or a new
                // IOException, goes to the retry dialog.
                if (http.LocalFileSize != http.RemoteFileSize) {
                    Debug.LogError(String.Format("File {0} not downloaded correctly.", record.Name));
                    yield return StartCoroutine(downloadFile(record));
                    if (http != null && (http.Exception != null || http.LocalFileSize != http.RemoteFileSize)) {
                        yield return null;
                        onException(http.Exception ?? new IOException(String.Format("File {0} not downloaded correctly.", record.Name)));
                        yield break;
                    }
                }
                if (http != null) {
                    currentSize += http.LocalFileSize;
                }
                showProgress(currentSize);
            }

            if (!String.IsNullOrEmpty(localFileName))
            {
                toUnzip(new UnzipData(localFileName, record));
            }
            
            yield return null;
        }
        // Stops Update so Escape no longer prompts during the wrap-up.
        this.enabled = false;

        yield return null;
        if (downloadList.Count > 0) {
            TimeSpan dateDiff = DateTime.Now.Subtract(startTime);
            Settings settings = FindObjectOfType<Settings>();
            // Settings are saved only when a Settings object is present in the scene.
            if (settings != null) {
                Settings.setResourcesLevel(maxLevel);
                Settings.setResourcesLevelStart(minLevel);
                Settings.setResourcesLevelStop(maxLevel);
                Settings.sendNeedToSendResourcesVersion(true);
                Settings.save();
            }
            HardwareWrapper.sendGAEvent("Resources", "Loading", "Stop: " + minLevel + "-" + maxLevel);
            // Elapsed time is reported in whole milliseconds.
            long t = (long)dateDiff.TotalMilliseconds;
            HardwareWrapper.sendGATiming("Resources", t, "Loading", "" + minLevel + "-" + maxLevel);
        }

        while (zips.Count > 0) yield return null;

        // The loop above waits for the unzip worker to empty the queue before this scene change.
        Application.LoadLevel("Start");
    }

    private IEnumerator downloadFile(AssetTable.AssetRecord record) {
        // Sets localFileName and clears http before trying streaming assets; a remoteFileName left
        // non-null by extractFile means the copy worked.
        bool isHvAsset = AssetBundleManager.isHvAsset(record.Name);
        localFileName = AssetBundleManager.getLocalDownloadFileName(record.Name, isHvAsset);
        http = null;
        yield return StartCoroutine(extractFile(record.Name, isHvAsset));
        if (!String.IsNullOrEmpty(remoteFileName))
        {
            // After a local copy, waits until at most one zip is queued, the one the worker is
            // processing, which keeps extraction from piling up.
            showProgress(currentSize);
            while (zips.Count > 1) yield return null;
        }
        else
        {
            // Builds the remote address from the current host prefix.
            remoteFileName = AssetBundleManager.getRemoteFileName(httpPrefix, record.Name, isHvAsset);
            yield return StartCoroutine(downloadFile());
        }
    }

    private IEnumerator extractFile(String prefix, bool isHvAsset) {
        String abName = AssetBundleManager.getZipAssetBundleFileName(prefix, isHvAsset);
        remoteFileName = Path.Combine(Application.streamingAssetsPath, abName);
        bool result = false;
        byte[] bytes = null;
        // Paths containing :// (streaming assets inside a package) must be read through WWW; plain
        // paths are read directly, and any read error counts as absent.
        if (remoteFileName.Contains("://"))
        {
            WWW www = new WWW(remoteFileName);
            yield return www;
            while (!www.isDone)
            {
                yield return null;
            }
            if (String.IsNullOrEmpty(www.error)) {
                bytes = www.bytes;
            } else {
                Debug.LogError(www.error);
            }
            www.Dispose();
        } else {
            try {
                bytes = File.ReadAllBytes(remoteFileName);
            } catch {
                bytes = null;
            }
        }
        result = (bytes != null && bytes.Length > 0);
        if (result) {
            File.WriteAllBytes(localFileName, bytes);
            currentSize += bytes.Length;
            Debug.Log(String.Format("File {0} extracted.", remoteFileName));
        }
        if (!result) {
            // null tells downloadFile(record) to fall back to HTTP.
            remoteFileName = null;
        }

        // Asks ScreenManager to unload unused assets after each attempt.
        yield return StartCoroutine(ScreenManager.unloadUnusedAssets());
    }

    private static long toKilobytes(long bytes) {
        return bytes / 1024;
    }

    private IEnumerator createInfoWindow()
    {
        String progressWindowName = "ProgressWindow";
        // The window is created once, under WindowPanel/AnchorBottom, and waited on until it is
        // ready.
        if (progressWindow == null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/" + progressWindowName);
            GameObject parent = find<UIAnchor>("WindowPanel/AnchorBottom").gameObject;
            GameObject go = NGUITools.AddChild(parent, prefab);
            go.name = progressWindowName;
            progressWindow = go.GetComponent<ProgressWindow>();
            while (!progressWindow.IsReady) yield return null;
        }
    }

    private IEnumerator downloadFile()
    {
        http = new HttpResumableFileDownload(remoteFileName, localFileName);
        // A constructor error is left in http.Exception for download() to handle.
        if (http.Exception != null)
        {
            yield break;
        }

        StartCoroutine(http.download());
        int i = 0;
        while (http.Working)
        {
            // Refreshes progress every fourth frame while the transfer runs, and once more at the
            // end.
            if (++i > 3) {
                showProgress(currentSize + http.LocalFileSize);
                i = 0;
            }
            yield return null;
        }
        showProgress(currentSize + http.LocalFileSize);
    }

    private void toUnzip(UnzipData dt) {
        // Additions and removals both lock the queue.
        lock (zips) {
            zips.Add(dt);
        }
    }

    private class UnzipData
    {
        public AssetTable.AssetRecord record;
        public string zipFileName;

        public readonly bool isHvAsset;

        public UnzipData(string zipFileName, AssetTable.AssetRecord record)
        {
            this.record = record;
            this.zipFileName = zipFileName;
            // Bundles whose file name contains .unity3dwi are marked this way.
            isHvAsset = this.zipFileName.IndexOf(".unity3dwi") > -1;
        }
    }

    private IEnumerator unzip()
    {
        while (true)
        {
            if (zips.Count > 0)
            {
                // zips[0] stays in the queue until it is installed, so Count includes the item in
                // progress.
                UnzipData unzipData = zips[0];

                yield return StartCoroutine(unzip(unzipData.zipFileName, unzipData.record, unzipData.isHvAsset));

                lock (zips) {
                    zips.Remove(unzipData);
                }

                unzipData = null;
            }
            yield return null;
        }
        
    }

    private IEnumerator unzip(String fileName, AssetTable.AssetRecord record, bool isHvAsset)
    {
        Debug.Log("Unzipping... " + record.Name);

        String texturesDirectory = AssetBundleManager.getTexturesPath(record.Name);

        // Removes the old textures for this bundle first, retrying once per frame until the
        // directory is gone; failures are logged, not thrown.
        while (Directory.Exists(texturesDirectory))
        {
            try
            {
                Directory.Delete(texturesDirectory, true);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            yield return null;
        }      

        yield return StartCoroutine(Zipper2.unzipAllFilesByTypes(
            fileName,
            AssetBundleManager.assetBundlesFolder,
            texturesDirectory
            ));

        // The zip is deleted and the CRC recorded only after extraction finishes.
        File.Delete(fileName);

        saveDownloadedInfo(record.Name, record.CRC.ToString());
    }

    private void showProgress(long val) {
        progressWindow.setSize(toKilobytes(val), totalSize);
    }

    void onException(Exception exc)
    {
        // Stopping all coroutines also stops the unzip worker. repeat starts download() again,
        // which resets the counters and starts a new worker, while already queued zips stay in the
        // list.
        StopAllCoroutines();
        enabled = false;

        Debug.LogException(exc);
        Debug.LogError(exc.Message);

        if (exc is System.Net.WebException) {
            System.Net.WebException wex = (System.Net.WebException)exc;
            Debug.LogError(String.Format("WebException status={0}", wex.Status));
        }

        MessageWindow.create("Connecting_error", "Repeat", "exit",
            new EventDelegate.Callback(repeat),
            new EventDelegate.Callback(exit));

    }

    void repeat() {
        MessageWindow.destroy();
        enabled = true;
        StartCoroutine(download());
    }

    IEnumerator waitSettings()
    {
        UISettings settings = GetComponent<UISettings>();
        while (!settings.IsReady) yield return null;
    }

    private IEnumerator OnApplicationPause(bool pause)
    {
        if (pause) {
            ready = false;
        }
        else {
            // On resume, ready is set again only after UISettings reports ready.
            yield return StartCoroutine(waitSettings());
            ready = true;
        }
    }

    private void saveDownloadedInfo(string assetName, string crc)
    {
        uploadedAssetBundlesInfo.add(null, assetName, crc);
        // The info file is rewritten after every bundle, so installed bundles stay recorded if a
        // later one fails.
        uploadedAssetBundlesInfo.save(AssetBundleManager.assetBudlesInfoFileName);
    }

    IEnumerator Start() {
        yield return StartCoroutine(waitSettings());
        Localization.language = Localization.language = "Russian";
        ready = true;
        EMUI emui = EMUI.find();
        while (!emui.IsReady) yield return null;

        Background bg = FindObjectOfType<Background>();
        if (bg != null) {
            while (!bg.IsReady) yield return null;
        }
        yield return null;

        if (File.Exists(AssetBundleManager.assetBudlesInfoFileName))
        {
            uploadedAssetBundlesInfo.load(AssetBundleManager.assetBudlesInfoFileName);
        }

        MissingAssetBundles mab = MissingAssetBundles.find();
        // Without the carrier object nothing is downloaded.
        if (mab != null) {
            downloadList = mab.list;
            Destroy(mab.gameObject);
            // zips is created only here, before download() first needs it.
            zips = new List<UnzipData>(7);
            StartCoroutine(download());
        }
    }

    private void setHttpPrefix()
    {
        prefixNum++;
        // Wraps to host 0 after the last host.
        if (prefixNum < 0 || prefixNum >= AssetBundleManager.hosts.Length)
        {
            prefixNum = 0;
        }
        httpPrefix = AssetBundleManager.getURLPrefix(prefixNum);
        Debug.Log(string.Format("HttpPrefix={0}", httpPrefix));
    }
    void Awake()
    {
        CheckResourcesLocal.initGui(guiPrototype);
        ready = false;
        // -1 so that the setHttpPrefix call below selects host 0.
        prefixNum = -1;
        setHttpPrefix();
        uploadedAssetBundlesInfo = new IniFile();
    }
}
