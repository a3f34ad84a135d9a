// Stand-in for UnityEngine's WWW: a real HTTP GET (HttpClient) or file read on a background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWW : IDisposable {
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		volatile bool done;
		byte[] data;
		string err;
		Texture2D tex;
		public string url { get; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			Task.Run(async () => {
				try {
					if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
						var p = url.Substring(7);
						if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
						data = await File.ReadAllBytesAsync(p);
					} else {
						using var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
						if (postData != null) req.Content = new ByteArrayContent(postData);
						if (headers != null) foreach (var h in headers) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						using var resp = await http.SendAsync(req);
						data = await resp.Content.ReadAsByteArrayAsync();
						if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				} catch (Exception e) { err = e.Message; data = new byte[0]; }
				done = true;
			});
		}
		public bool isDone => done;
		public float progress => done ? 1 : 0;
		public float uploadProgress => done ? 1 : 0;
		public string error => done ? err : null;
		public byte[] bytes => done ? data ?? new byte[0] : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public int bytesDownloaded => bytes.Length;
		public Texture2D texture { get { if (tex == null) { tex = Texture2D.Blank(Path.GetFileNameWithoutExtension(url)); tex.LoadImage(bytes); } return tex; } }
		public Texture2D textureNonReadable => texture;
		public void LoadImageIntoTexture(Texture2D t) => t.LoadImage(bytes);
		public AssetBundle assetBundle => AssetBundle.CreateFromMemoryImmediate(bytes);
		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
		public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);
		public void Dispose() { }
	}
}
