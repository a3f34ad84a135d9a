/*
 * Fetches the asset bundle table from the first host into the temporary download folder and parses
 * it into records. It then either sends the missing bundles to the download scene or loads the
 * Start scene. Awake builds the URL and finds the InfoText label, and Start launches start(),
 * which runs downloadList to completion before check. The parsed records pass from one to the
 * other through the list field.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CheckResources : EpicMightMonoBehaviour {

    private const String tblFileName = "AssetBundlesTable.tbl";
    private String url;
    private List<AssetTable.AssetRecord> list;
    private GUIText infoText;

    private IEnumerator check() {
        infoText.text = "Check Asset Bundles.";
        List<AssetTable.AssetRecord> result = null;
        yield return null;
        if (list != null && list.Count > 0) {
            result = AssetBundleManager.getMissing(list);
        }
        
        if (result != null && result.Count > 0) {
            ResourceLoading.downloadAssetBundles(result);
        } else {
            Application.LoadLevel("Start");
        }
    }

    private IEnumerator downloadList() {
        String localFileName = Path.Combine(AssetBundleManager.tmpDownloadFolder, CheckResources.tblFileName);
        infoText.text = "Download Asset Bundle list.\nURL: " + url + "\nLocal: " + localFileName;
        HttpResumableFileDownload http = new HttpResumableFileDownload(url, localFileName);
        if (http.Exception != null) {
            Debug.LogError(infoText.text);
            Debug.LogException(http.Exception);
            // On any failure the list stays null, so check finds nothing missing and goes straight
            // to the Start scene.
            yield break;
        }
        StartCoroutine(http.download());
        while (http.Working) yield return null;
        if (http.Exception != null) {
            Debug.LogException(http.Exception);
            yield break;
        }
        if (File.Exists(localFileName)) {
            listFromFile(localFileName);
        }
        yield return null;
    }

    private IEnumerator start() {
        yield return StartCoroutine(downloadList());
        StartCoroutine(check());
    }

    void Start() {
        StartCoroutine(start());
        // ready is set at once, before the download and check coroutines have finished.
        ready = true;
    }


    private void listFromFile(String fName)
    {
        String sl = File.ReadAllText(fName, System.Text.Encoding.UTF8);
        list = AssetTable.createList(sl);
    }

    void Awake() {
        ready = false;
        url = AssetBundleManager.getURLPrefix(0) + CheckResources.tblFileName;
        list = null;
        infoText = find<GUIText>("InfoText");
        infoText.text = "Check Resources";
    }
}
