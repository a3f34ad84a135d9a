/*
 * Wraps an asset that is either given directly or loaded from an asset bundle, checking
 * AssetBundleCache first. The bundle constructor needs AssetBundleCache.Instance to exist. On a
 * cache hit no bundle is opened. Otherwise an asynchronous load starts, and IsDone, polled after
 * it finishes, takes the asset and unloads the bundle while keeping loaded objects. The cache
 * methods store the asset under a key built from the requested type.
 */
using UnityEngine;
using System;

public class AssetAsync : YieldInstruction {
	
	private string key;
	private UnityEngine.Object asset;
	private bool fromCache;
	
	public AssetAsync(UnityEngine.Object asset) {
		this.asset = asset;
		// A null key marks a direct asset: IsDone is true at once, and neither cache method stores
		// it.
		key = null;
		fromCache = false;
	}
	
	private AssetBundle assetBundle;
	private AssetBundleRequest req;
	private bool isHvAsset;

	public AssetAsync(string assetBundleName, string assetName, Type type) {
		isHvAsset = AssetBundleManager.isHvAsset(assetBundleName);
		key = AssetBundleCache.generateKey(assetBundleName, assetName, type);
		asset = AssetBundleCache.Instance.getValue(key);
		fromCache = (asset != null);
		if( !fromCache ) {
			assetBundle = AssetBundleManager.create(assetBundleName, isHvAsset);
			req = assetBundle.LoadAsync(assetName, type);
		}
		else {
			Debug.Log(string.Format("{0} loaded from cache by key {1}.", assetName, key));
		}
	}

	public string toCache(int lifeTime) {
		if( asset != null && key != null ) { 
			AssetBundleCache.Instance.add(key, asset, lifeTime);
			return key;
		} 
		return null;
	}
	
	public string toCacheIfAbsent(int lifeTime) {
		if( asset != null && key != null ) { 
			bool added = AssetBundleCache.Instance.addIfAbsent(key, asset, lifeTime);
			return added ? key : null;
		} 
		return null;
	}

	public bool IsDone {
		get {
			if( key != null ) {
				if( req != null ) {
					if( req.isDone ) {
						asset = req.asset;
						assetBundle.Unload(false);
					}
					return req.isDone;
				}
				return asset != null;
			}
			return true;
		}
	}

	public void unload() {
		if( assetBundle != null ) {
			assetBundle.Unload(false);
		}
	}
	
	public string Key {
		get {
			return key;
		}
	}

	public bool FromCache {
		get {
			return fromCache;
		}
	}
	
	public bool IsHvAsset {
		get {
			return isHvAsset;
		}
	}

	public UnityEngine.Object Asset {
		get {
			return asset;
		}
	}

	~AssetAsync() {
	}
}
