using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The client as the player runs it, in this process: one data folder and one resource server for all tests.
public static class TestClient {
	public static ResourceServer resources;
	public static string data;

	public static void init(int gamePort) {
		if (Host.PersistentDataPath == null) {
			Directory.SetCurrentDirectory(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile()), "..")));
			Host.DataPath = Path.GetFullPath("src/Assets");
			resources = new ResourceServer(0, ServerMain.bundlesFolder());
			resources.start();
			Program.setup(Path.Combine(Path.GetTempPath(), "client-tests-" + System.Environment.ProcessId), "127.0.0.1:" + gamePort, "127.0.0.1:" + resources.port + "/res");
			Scenes.registerAll();
		}
		data = Host.PersistentDataPath;
		ConnectUrl.URL = new ConnectUrl("127.0.0.1", gamePort);
	}

	// a fresh start of the program (wipe: as on a new device), run until the Start scene or a timeout
	public static bool start(int gamePort, bool wipe, System.Func<bool> until = null, float seconds = 60) {
		init(gamePort);
		Host.Reset();
		if (wipe) {
			foreach (string f in Directory.GetFiles(data, "*", SearchOption.AllDirectories)) File.Delete(f);
		}
		Host.LoadScene("CheckResourcesOnStart");
		return Host.RunUntil(until ?? (() => Application.loadedLevelName == "Start"), seconds);
	}

	private static string sourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = null) {
		return path;
	}

	public static int freePort() {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint) l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}

public class StartTests {
	[Fact]
	public void firstStartDownloadsTheBundlesSecondStartSkipsThem() {
		int noServer = TestClient.freePort();
		string progress = null;
		Assert.True(TestClient.start(noServer, true, () => {
			GameObject count = GameObject.Find("LabelCount");
			if (count != null) progress = count.GetComponent<UILabel>().text;
			return Application.loadedLevelName == "Start";
		}));
		Assert.Equal("11 / 11", progress);
		Assert.True(File.Exists(AssetBundleManager.getFullAssetBundleName("Heroes", true)));
		Assert.True(Host.RunUntil(() => GameObject.Find("Weapons") != null && ScreenMsgBox.Instance.isShowed(), 20));

		bool downloaded = false;
		Assert.True(TestClient.start(noServer, false, () => {
			downloaded |= Application.loadedLevelName == "ResourceLoading";
			return Application.loadedLevelName == "Start";
		}, 20));
		Assert.False(downloaded);
		Host.Reset();
	}
}
