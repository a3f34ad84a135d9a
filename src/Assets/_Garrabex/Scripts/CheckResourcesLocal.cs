/*
 * Decides which asset bundles must be downloaded for the current resource level and hands them to
 * the download flow or to a message box. Start clears old Android expansion files, and start()
 * waits for the background and makes sure a local asset table exists, from the bundled copy or a
 * download. It then parses the table and runs check(). check() filters the table by level and
 * screen size, asks AssetBundleManager which bundles are missing, and branches on the loaded scene
 * name. Static helpers summarize record lists for ResourceLoading.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CheckResourcesLocal : MonoBehaviour
{
    /// <summary>
    /// Holds the missing-bundle list computed by check(); the local of the same name in
    /// getListForLevel hides it.
    /// </summary>
    public static List<AssetTable.AssetRecord> result = null;

    /// <summary>
    /// Keeps records whose Level is at most level and whose name the initial screen size accepts;
    /// with level 2, records of level 1 and 2 pass and level 3 does not.
    /// </summary>
    public static List<AssetTable.AssetRecord> getListForLevel(List<AssetTable.AssetRecord> list, int level) {
        GSize gs = ScreenManager.getGSizeInit();
        List<AssetTable.AssetRecord> result = new List<AssetTable.AssetRecord>();
        foreach (AssetTable.AssetRecord ar in list) {
            if (ar.Level <= level && gs.acceptResource(ar.Name)) result.Add(ar);
        }
        return result;
    }

    public static int getListLevelMin(List<AssetTable.AssetRecord> list) {
        int result = 0;
        foreach (AssetTable.AssetRecord ar in list) {
            // 0 also means no value yet, so a record with Level 0 is replaced by the next one:
            // levels 0 and 3 give 3. An empty list gives 0.
            if (result == 0 || ar.Level < result) {
                result = ar.Level;
            }
        }
        return result;
    }

    public static int getListLevelMax(List<AssetTable.AssetRecord> list) {
        int result = 0;
        foreach (AssetTable.AssetRecord ar in list) {
            // Same 0 rule as getListLevelMin; an empty list gives 0.
            if (result == 0 || ar.Level > result) {
                result = ar.Level;
            }
        }
        return result;
    }

    public static long getListSize(List<AssetTable.AssetRecord> list) {
        long result = 0;
        foreach (AssetTable.AssetRecord ar in list) {
            result += ar.Size;
        }
        return result;
    }

    private IEnumerator check() {
        yield return null;
        if (list != null && list.Count > 0) {
            result = AssetBundleManager.getMissing(CheckResourcesLocal.getListForLevel(list, level));
        }
        
        if (result != null && result.Count > 0) {
            Debug.Log("result count=" + result.Count);
            // In the startup scene the whole scene is torn down and the download scene loaded; in
            // other scenes the user is prompted and network processing resumes.
            if (Application.loadedLevelName == "CheckResourcesOnStart") {
                Debug.Log("result RedirectToDownload");
                RedirectToDownload(result);
            } else {
            Debug.Log("ScreenMsgBox.showResourcesDownload");
                ScreenMsgBox.showResourcesDownload(result);
                NetworkManagerAsync.instance.setBlockProcessing(false);
            }
        } else {
            // load() returns null when the local table is less than three hours old, so the wait
            // loop is skipped.
            LoadAssetTable lat = LoadAssetTable.load();
            while (lat != null && lat.Working) yield return null;
            if (Application.loadedLevelName == "CheckResourcesOnStart" ||
                Application.loadedLevelName == "ResourceLoading")
            {
                Application.LoadLevel("Start");
            }
            else 
            {
                NetworkManagerAsync.instance.setBlockProcessing(false);
            }
        }
    }

    public static void RedirectToDownload(List<AssetTable.AssetRecord> downloadList)
    {
        if (NetworkManagerAsync.instance != null) {
            NetworkManagerAsync.instance.disconnect(true);
        }
        if (ScreenManager.Instance != null) {
            ScreenManager.Instance.clear();
        }
        ScreenParent.clean();
        GameObject.Destroy(GameObject.Find("ScriptHolder"));
        GameObject.Destroy(GameObject.Find("UI Root (2D)"));
        ResourceLoading.downloadAssetBundles(downloadList);
    }

    private IEnumerator start() {
        if (background != null) {
            while (!background.IsReady) yield return null;
        }
        // Without a recorded revision, the table bundled in Resources overwrites the local copy
        // first.
        if (!RevisionManager.isRevisionPresent()) {
            LoadAssetTable.loadFromResources();
        }
        if (!LoadAssetTable.exists()) {
            LoadAssetTable lat = new LoadAssetTable();
            lat.download();
            while (lat.Working) yield return null;
        }
        if (LoadAssetTable.exists()) {
            listFromFile(LoadAssetTable.getLocalFileName());
        }
        yield return null;
        startCoroutineWithRule(check());
    }

    public void Start() {
        if (Application.platform == RuntimePlatform.Android) 
        {
            // расширения файлов в obb
            int versionCode = 0;
            String packageName;
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                packageName = obj_Activity.Call<String>("getPackageName");
                AndroidJavaObject obj_PackageManager = obj_Activity.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject obj_PackageInfo = obj_PackageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
                versionCode = obj_PackageInfo.Get<int>("versionCode");
            }
            String obbFolderPath;
            using (AndroidJavaClass cls_File = new AndroidJavaClass("android.os.Environment"))
            {
                AndroidJavaObject obj_StorageDir = cls_File.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");
                String sdPath = obj_StorageDir.Call<String>("getPath");
                obbFolderPath = string.Format("{0}/{1}/{2}", sdPath, "Android/obb", packageName);
            }
            String expansionFilename;
            for (int i = 0; i < 30; i++)
            {
                // The loop counter replaces the version code read above, so main expansion files
                // for codes 0 through 29 are deleted; a failed delete is logged and the loop goes
                // on.
                versionCode = i;

                expansionFilename = string.Format("{0}/main.{1}.{2}.obb", obbFolderPath, versionCode, packageName);
                try {
                    File.Delete(expansionFilename);
                } catch (Exception exc) {
                    Debug.LogError(exc);
                }
            }
        }

        background = FindObjectOfType<Background>();
        // A level of 0 is raised to 1, the lowest level checked.
        if (level == 0) level = 1;
        startCoroutineWithRule(start());
    }

    /// <summary>
    /// In the startup scene coroutines run on this component; elsewhere they run on the
    /// ScreenManager instance and so depend on that object staying active.
    /// </summary>
    private Coroutine startCoroutineWithRule(IEnumerator routine) {
        if (Application.loadedLevelName == "CheckResourcesOnStart") {
            return StartCoroutine(routine);
        } else {
            return ScreenManager.Instance.StartCoroutine(routine);
        }
    }

    private void listFromFile(String fName)
    {
        String sl = File.ReadAllText(fName, System.Text.Encoding.UTF8);
        list = AssetTable.createList(sl);
    }

    private int level = 1;
    private List<AssetTable.AssetRecord> list;
    private Background background;

    /// <summary>
    /// Values of l up to 1 leave level at 1.
    /// </summary>
    public CheckResourcesLocal(int l) {
        level = 1;
        if (l > 1) {
            level = l;
            Debug.Log("CheckResourcesLocal.level=" + level);
        }
    }

    public GameObject guiPrototype;

    /// <summary>
    /// The object name doubles as the duplicate check, and DontDestroyOnLoad keeps the GUI across
    /// scene loads; ResourceLoading.exit destroys it by this name.
    /// </summary>
    public static void initGui(GameObject guiPrototype) {
        if (GameObject.Find("UI Root 2D Resources") == null) {
            UnityEngine.Object go = Instantiate(guiPrototype);
            go.name = "UI Root 2D Resources";
            DontDestroyOnLoad(go);
        }
    }

    void Awake() {
        list = null;
        initGui(guiPrototype);
    }

}
