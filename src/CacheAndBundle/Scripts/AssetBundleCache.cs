/*
 * Scene-persistent singleton that holds loaded Unity objects under string keys, each with a
 * lifetime in seconds. Awake makes the first instance the shared one and builds its dictionary.
 * Start begins a once-a-second Invoke loop, in which check collects expired keys and
 * removeWithCheck destroys and drops them. getValue refreshes an entry's last use, so expiry
 * counts from the latest read. Objects are destroyed with Destroy at runtime and with
 * DestroyImmediate, asset destruction allowed, in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class AssetBundleCache : MonoBehaviour {
	
	[System.Serializable]
	protected class CacheItem {

		public Object obj;
		public DateTime lastUsage;
		public int lifeTime;
		
		public CacheItem(Object obj, int lifeTime) {
			this.obj = obj;
			this.lifeTime = lifeTime;
			lastUsage = DateTime.UtcNow;
		}

		public bool overdue(DateTime dt) {
			// Overdue only strictly after lastUsage plus lifeTime seconds: an entry used at t=0
			// with lifeTime 60 is still live at t=60 and overdue at t=61.
			return DateTime.Compare(lastUsage.AddSeconds(lifeTime), dt) < 0;
		}
	}
	
	public const int DEFAULT_LIFE_TIME = 60; //60 secs
	private const string gameObjectName = "AssetBundleCache";

	private static AssetBundleCache instance;

	Dictionary<string, CacheItem> cache;

	public AssetBundleCache() {
	
	}

	public static string generateKey(string assetBundleName, string assetName, Type assetType) {
		// Plain concatenation with no separator: bundle ui, asset icon and Texture2D give
		// uiiconUnityEngine.Texture2D.
		return assetBundleName + assetName + assetType.ToString();
	}

	public string add(string assetBundleName, string assetName, Object obj, int lifeTime) {
		// Keyed by the object's runtime type, not by a requested type.
		string key = generateKey(assetBundleName, assetName, obj.GetType());
		add(key, obj, lifeTime);
		return key;
	}

	public void add(string key, Object obj, int lifeTime) {
		lock(cache) {
			CacheItem item = null;
			// An existing entry under the key is destroyed first, so its object does not outlive
			// the replacement.
			if( cache.TryGetValue(key, out item) ) {
				destroyAndRemove(key, item);
				item = null;
			}
			cache.Add(key, new CacheItem(obj, lifeTime));
		}
	}
	
	public bool addIfAbsent(string key, Object obj, int lifeTime) {
		lock(cache) {
			bool added = !cache.ContainsKey(key);
			if( added )
				cache.Add(key, new CacheItem(obj, lifeTime));
			return added;
		}
	}
	
	public bool ContainsKey(string key) {
		return cache.ContainsKey(key); 
	}

	public Object getValue(string key) {
		lock( cache ) {
			CacheItem item = null;
			if( cache.TryGetValue(key, out item) ) {
				item.lastUsage = DateTime.UtcNow;
				return item.obj;
			}
			return null;
		}
	}

	public void remove(List<string> keys) {
		remove(keys.ToArray());
	}
	
	public void remove(string[] keys) {
		lock(cache) {
			CacheItem item = null;
			foreach( string key in keys ) {
				if( cache.TryGetValue(key, out item) ) {
					destroyAndRemove(key, item);
					item = null;
				}
			}
		}
	}
	
	private void destroyAndRemove(string key, CacheItem item) {
		if( item.obj != null ) {
			if( !Application.isEditor ) {
				Destroy(item.obj);
			} else {
				DestroyImmediate(item.obj, true);
			}
		}
		cache.Remove(key);
		Debug.Log(string.Format("{0}: key {1} removed.", GetType(), key));
	}

	private void removeWithCheck(List<string> keys) {
		lock(cache) {
			CacheItem item = null;
			DateTime now = DateTime.UtcNow;
			foreach( string key in keys ) {
				// Re-tests expiry under the lock, so an entry read through getValue after check
				// collected it is kept.
				if( cache.TryGetValue(key, out item) && item.overdue(now) ) {
					destroyAndRemove(key, item);
					item = null;
				}
			}
		}
	}

	public void clear() {
		lock(cache) {
			foreach(KeyValuePair<string, CacheItem> kvp in cache ) {
				if( kvp.Value.obj != null ) {
					if( !Application.isEditor ) {
						Destroy(kvp.Value.obj);
					} else {
						DestroyImmediate(kvp.Value.obj, true);
					}
					kvp.Value.obj = null;
				}
			}
			cache.Clear();
		}
	}

	private void check() {
		if( cache.Count > 0 ) {
			List<string> list = new List<string>(77);
			lock(cache) {
				DateTime now = DateTime.UtcNow;
				foreach( KeyValuePair<string, CacheItem> kvp in cache ) {
					// Entries with a lifetime of zero or less are skipped here and stay until they
					// are removed or cleared.
					if( kvp.Value.lifeTime > 0 && kvp.Value.overdue(now) ) {
						list.Add(kvp.Key);
					}
				}
			}
			if( list.Count > 0 ) {
				removeWithCheck(list);
				list.Clear();
			}
		}
		startCheck();
	}

	private void startCheck() {
		Invoke("check", 1);
	}
	
	void OnDestroy() {
		CancelInvoke();
		// A duplicate destroyed in Awake never built a dictionary, hence the null check.
		if( cache != null )
			clear();
	}

	void Start() {
		startCheck();
	}
	
	void Awake () {
		if( instance == null ) {
			instance = this;
			DontDestroyOnLoad(instance.gameObject);
			cache = new Dictionary<string, CacheItem>(777);
		}
		else {
			// For a second instance only this component is destroyed; instance keeps pointing at
			// the first one.
			Destroy(this);
		}
	}
	
	public static void create()  {
		if( instance == null ) {
			GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/AssetBundleCache"));
			go.name = gameObjectName;
		}
	}
	
	public static AssetBundleCache Instance {
		get {
			return instance;
		}
	}
}
