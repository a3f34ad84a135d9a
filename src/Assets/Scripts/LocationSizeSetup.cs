/*
 * Picks the atlas set for a chosen design resolution and hands out NGUI atlases by sprite-name
 * prefix. setSize must run first, because it sets the bundle name, the pixel scale and the
 * per-width atlas names that loadAllAtlases reads. Atlases load lazily on the first getAtlas call
 * and reload whenever a cache key is missing or the cache returns null.
 */
using System;
using UnityEngine;

public class LocationSizeSetup : MonoBehaviour {
    
    private static LocationSizeSetup _instance;
    public LocationSizeSetup() {}
	public static LocationSizeSetup Instance
    {
		get{ return _instance; }
	}
    
	private static readonly String[] atlasNames = {"location-atlass-ref", "layerup-atlass-ref", "fight-atlass-ref"};
    private float _pixelSize;
    public float pixelSize {
        get {
            return _pixelSize;
        }
    }
    
    private String[] atlasNamesW;
    private string atlasesAssetBundleName = "Atlases800";
    private string[] atlasesKeys;
    
    public UIFont chatFont480;
    public UIFont chatFont800;
    public UIFont chatFont800woSmiles;
    
    /// <summary>
    /// The first instance becomes the singleton; later ones remove only this component, not their
    /// GameObject.
    /// </summary>
    void Awake(){
		if (_instance == null){
			_instance = this;
            atlasNamesW = new String[atlasNames.Length];
            atlasesKeys = new string[atlasNames.Length];
            if (AssetBundleCache.Instance == null) {
                AssetBundleCache.create();
            }
        } else {
			Destroy(this);
        }
	}
    
    public void setSize(GSize gSize) {
        atlasesAssetBundleName = "Atlases" + gSize.getWidht();
        // Scales by the tighter axis: a 1280x720 screen with an 800x480 size gives min(1.6, 1.5) =
        // 1.5.
        _pixelSize = Mathf.Min(1f * ScreenUtils.screenWidth/gSize.getWidht(), 1f * ScreenUtils.screenHeight/gSize.getHeight());
        String resultString = "-w" + gSize.getWidht();
        for (int i = 0; i < atlasNames.Length; i ++) {
            // With width 800, "location-atlass-ref" becomes "location-atlass-w800".
            atlasNamesW[i] = atlasNames[i].Replace("-ref", resultString);
        }
    }
    
    private void loadAllAtlases() {
        AssetBundle bundle = AssetBundleManager.create(atlasesAssetBundleName);
        GameObject go = null;
        UIAtlas atlas = null;
        //need reload all
        for (int i = 0; i < atlasNamesW.Length; i++) {
            go = (GameObject)bundle.Load(atlasNamesW[i], typeof(GameObject));
    		atlas = go.GetComponent<UIAtlas>();
    		atlas.pixelSize = _pixelSize;
    		atlasesKeys[i] = AssetBundleCache.Instance.add(atlasesAssetBundleName, atlasNamesW[i], atlas,0);
        }
        
        // Unload(false) drops the bundle but keeps the atlases already loaded from it.
        bundle.Unload(false);
        UnityEngine.Debug.LogWarning("Atlases reloaded.");
    }
    
    public UIAtlas getAtlas(string sprite) {
        if (string.IsNullOrEmpty(sprite)) {
            return null;
        }
        // Prefixes map to atlasNames slots out of order: a2 goes to slot 2 and a4 to slot 1.
        int index = -1;
        if (sprite.StartsWith("a1")) {
            index = 0;
        } else if (sprite.StartsWith("a2")) {
            index = 2;
        } else if (sprite.StartsWith("a4")) {
            index = 1;
        } else if (sprite.StartsWith("a5")) {
            index = 3;
        }

        // A prefix outside the mapping, or an index past the end of the key array, returns null.
        if (index != -1 && index < atlasesKeys.Length) {
            string strKey = atlasesKeys[index];
            if (strKey == null) {
                loadAllAtlases();
                strKey = atlasesKeys[index];
            }
            UIAtlas res = (UIAtlas)AssetBundleCache.Instance.getValue(strKey);
            if (res == null) {
                loadAllAtlases();
                res = (UIAtlas)AssetBundleCache.Instance.getValue(strKey);
            }
            return res;
        }
        
        return null;
    }
}
