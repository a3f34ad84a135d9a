// Stand-in for the game's resource (HTTP) server: the asset table and each placeholder bundle as a zip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;

public class ResourceServer
{
	public int port;
	private readonly string bundlesFolder;
	private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	private HttpListener listener;

	public ResourceServer(int port, string bundlesFolder)
	{
		this.port = port;
		this.bundlesFolder = bundlesFolder;
	}

	public void start()
	{
		if (port == 0) {
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
		}
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(loop);
	}

	public void stop()
	{
		try { listener?.Close(); } catch (Exception) { }
		listener = null;
	}

	private async Task loop()
	{
		HttpListener l = listener;
		while (l != null && l.IsListening) {
			HttpListenerContext ctx;
			try { ctx = await l.GetContextAsync(); } catch (Exception) { return; }
			try { answer(ctx); } catch (Exception e) { Console.Error.WriteLine("ResourceServer: " + e.Message); }
			finally { try { ctx.Response.Close(); } catch (Exception) { } }
		}
	}

	// GET/POST <anything>/<file>, HEAD for size and date, "Range: bytes=a-b" answered with 206 (resumed downloads).
	private void answer(HttpListenerContext ctx)
	{
		string name = Path.GetFileName(Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath));
		byte[] data = getFile(name);
		HttpListenerResponse resp = ctx.Response;
		if (data == null) {
			resp.StatusCode = 404;
			return;
		}
		resp.AddHeader("Last-Modified", new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToString("R"));
		int from = 0, to = data.Length - 1;
		string range = ctx.Request.Headers["Range"];
		if (range != null && range.StartsWith("bytes=")) {
			string[] ab = range.Substring(6).Split('-');
			from = Math.Min(int.Parse(ab[0]), data.Length);
			if (ab.Length > 1 && ab[1] != "") to = Math.Min(int.Parse(ab[1]), data.Length - 1);
			resp.StatusCode = 206;
			resp.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + data.Length);
		}
		int count = Math.Max(0, to - from + 1);
		resp.ContentType = "application/octet-stream";
		resp.ContentLength64 = ctx.Request.HttpMethod == "HEAD" ? data.Length : count;
		if (ctx.Request.HttpMethod != "HEAD") resp.OutputStream.Write(data, from, count);
	}

	private byte[] getFile(string name)
	{
		lock (files) {
			byte[] data;
			if (!files.TryGetValue(name, out data)) {
				string table = Path.Combine(bundlesFolder, "AssetBundlesTable.tbl");
				data = name.EndsWith(".zip") ? zip(name.Substring(0, name.Length - 4)) : name == "AssetBundlesTable.tbl" && File.Exists(table) ? File.ReadAllBytes(table) : null;
				if (data != null) files[name] = data;
			}
			return data;
		}
	}

	// <Name>.Android.unity3d[wi] -> a zip of the text descriptor bundles/<Name>.txt under that name,
	// and a blank image for each file its "# textures:" line names (the materials' textures)
	private byte[] zip(string entryName)
	{
		string descriptor = Path.Combine(bundlesFolder, entryName.Split('.')[0] + ".txt");
		if (!File.Exists(descriptor)) return null;
		string[] lines = File.ReadAllLines(descriptor);
		MemoryStream ms = new MemoryStream();
		using (ZipOutputStream zos = new ZipOutputStream(ms)) {
			zos.UseZip64 = UseZip64.Off;
			put(zos, entryName, File.ReadAllBytes(descriptor));
			foreach (string line in lines) {
				if (line.StartsWith("# textures:")) {
					foreach (string texture in line.Substring(11).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) put(zos, texture, new byte[0]);
				}
			}
		}
		return ms.ToArray();
	}

	private static void put(ZipOutputStream zos, string name, byte[] content)
	{
		ZipEntry ze = new ZipEntry(name);
		ze.DateTime = new DateTime(2020, 1, 1);
		ze.Size = content.Length;
		zos.PutNextEntry(ze);
		zos.Write(content, 0, content.Length);
		zos.CloseEntry();
	}
}
