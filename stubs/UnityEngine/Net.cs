// Stand-in for UnityEngine's WWW: a real HTTP GET (HttpClient) or file read on a background task.
using System;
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

		public WWW(string url) {
			this.url = url;
			Task.Run(async () => {
				try {
					if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
						var p = Uri.UnescapeDataString(url.Substring(7));
						if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
						data = await File.ReadAllBytesAsync(p);
					} else {
						using var resp = await http.GetAsync(url);
						data = await resp.Content.ReadAsByteArrayAsync();
						if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				} catch (Exception e) { err = e.Message; data = new byte[0]; }
				done = true;
			});
		}
		public bool isDone => done;
		public string error => done ? err : null;
		public byte[] bytes => done ? data ?? new byte[0] : new byte[0];
		/// <summary>
		/// The texture gets only the width and height read from PNG bytes and keeps blank pixels,
		/// while Unity decodes the image itself.
		/// </summary>
		public Texture2D textureNonReadable { get { if (tex == null) { tex = Texture2D.Blank(Path.GetFileNameWithoutExtension(url)); tex.LoadImage(bytes); } return tex; } }
		public void Dispose() { }
	}
}
