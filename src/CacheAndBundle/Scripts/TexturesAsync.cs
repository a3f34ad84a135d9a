/*
 * Loads texture files through WWW requests built from a file-protocol prefix plus each name. The
 * results go into a dictionary keyed by file name. isDone turns true once every name has been
 * requested and every request collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class TexturesAsync {

	private const int max = 3;

	private List<string> names;
	private List<WWW> wwws;
	private bool done;

	private Dictionary<string, Texture2D> textures;
	
	public TexturesAsync(string[] names) {
		this.names = new List<string>(names);
		textures = new Dictionary<string, Texture2D>(names.Length);
		done = false;
	}

	private static readonly string fileProtocol = AssetBundleManager.getFileProtocol();
	
	public bool isDone {
		get {
			return done;
		}
	}
	
	public Dictionary<string, Texture2D> Textures {
		get {
			return textures; 
		}
	}
	
	public IEnumerator load() {
		// Allows at most three requests in the pool; with zero names the loop never runs.
		int n = Mathf.Min(max, names.Count);
		wwws = new List<WWW>(n);
		int i = 0;

		//Pool
		while( names.Count > 0 || wwws.Count > 0 ) {
			WWW www;
			//Is ready any to complete?
			if( wwws.Count > 0 ) {
				// Walks the pool from the end, so RemoveAt does not shift entries still to be
				// visited. A failed load is only logged.
				i = wwws.Count - 1;
				while( i >= 0 ) {
					www = wwws[i];
					if( www.isDone ) {
						if( !string.IsNullOrEmpty(www.error) ) {
							Debug.LogError(string.Format("Texture load error: {0}\nURL:{1}", www.error, www.url));
						}
						else {
							Texture2D tex = www.textureNonReadable;
							tex.name = Path.GetFileName(www.url);
							// A later file with the same file name overwrites the earlier texture.
							textures[tex.name] = tex;
						}
						www.Dispose();
						wwws.RemoveAt(i);
					}
					yield return null;
					i--;
				}
			}
			//create new request
			if( names.Count > 0 && wwws.Count < n ) {
				string fileName = names[0];
				names.RemoveAt(0);
				www = new WWW(fileProtocol + fileName);
				// Suspends until this request finishes; it then joins the pool, where the next
				// pass collects it.
				yield return www;
				wwws.Add(www);
			}
		}
		done = true;
	}
	
	public void clear() {
		if( names != null ) {
			names.Clear();
		}
		if( wwws != null && wwws.Count > 0 ) {
			foreach( WWW www in wwws ) {
				www.Dispose();
			}
			wwws.Clear();
		}
		if( textures != null ) {
			textures.Clear();
		}
	}

	~ TexturesAsync() {
		clear();
	}
}
