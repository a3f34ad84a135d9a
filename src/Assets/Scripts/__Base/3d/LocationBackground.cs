/*
 * Loads background images by file name from a textures folder and resizes the attached UITexture
 * to fit the screen. setTexture builds a URL from the path set in Awake and runs setTextureC to
 * its end. setTextureC frees the old texture, assigns the downloaded one and rescales. The www
 * field is non-null while a load is in progress and is cleared when setTextureC finishes.
 */
using System.Collections;
using System.IO;
using UnityEngine;
public class LocationBackground : EpicMightMonoBehaviour
{
	private string path;
	private UITexture texture;
	private IEnumerator e;
	private WWW www;
	public void setTexture(string fileName)
	{
		string url = path + fileName;
		while (www != null)
		{
		}
		e = setTextureC(url);
		// Stepping with MoveNext drains the enumerator in place: each yield returns straight to
		// this loop instead of waiting for the next frame.
		while (e.MoveNext())
		{
		}
	}
	private void setTextureFromFile(string fileName)
	{
		try
		{
			byte[] bytes = File.ReadAllBytes(fileName);
			if (bytes != null && bytes.Length > 0)
			{
				if ((bool)texture.mainTexture)
				{
					// Frees the previous texture before it is replaced. In the editor it is
					// destroyed immediately with destroying assets allowed.
					if (!Application.isEditor)
					{
						Object.Destroy(texture.mainTexture);
					}
					else
					{
						Object.DestroyImmediate(texture.mainTexture, true);
					}
				}
				texture.mainTexture = new Texture2D(1, 1);
				((Texture2D)texture.mainTexture).LoadImage(bytes);
				if ((bool)texture.mainTexture)
				{
					scaleTexture();
				}
			}
		}
		catch
		{
		}
	}
	private IEnumerator setTextureC(string fileName)
	{
		www = new WWW(fileName);
		while (www == null)
		{
			yield return null;
		}
		while (!www.isDone)
		{
			yield return null;
		}
		if (string.IsNullOrEmpty(www.error))
		{
			if ((bool)texture.mainTexture)
			{
				if (!Application.isEditor)
				{
					Object.Destroy(texture.mainTexture);
				}
				else
				{
					Object.DestroyImmediate(texture.mainTexture, true);
				}
			}
			// textureNonReadable yields a texture that keeps no CPU-side pixel copy.
			texture.mainTexture = www.textureNonReadable;
			if ((bool)texture.mainTexture)
			{
				scaleTexture();
			}
		}
		else
		{
			Debug.LogError(www.error);
		}
		// Setting www to null after disposing it lets the next setTexture call proceed past its
		// wait.
		www.Dispose();
		www = null;
	}
	private void scaleTexture()
	{
		float textureScale = ScreenTools.getTextureScale(texture.mainTexture.width, texture.mainTexture.height, Screen.width, Screen.height);
		texture.width = Mathf.RoundToInt(texture.mainTexture.width * textureScale);
		texture.height = Mathf.RoundToInt(texture.mainTexture.height * textureScale);
	}
	private void Awake()
	{
		texture = GetComponent<UITexture>();
		// The folder is the file protocol, then the textures path for "Backgrounds", then '/'. For
		// example, setTexture("a.png") loads that file from this folder.
		path = AssetBundleManager.getFileProtocol() + AssetBundleManager.getTexturesPath("Backgrounds") + '/';
	}
}
