// Stand-in for the Unity player: sets up paths, screen and addresses, builds the first scene, runs the frame loop and the typed commands.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string server = "127.0.0.1:4404", resources = "127.0.0.1:8088/res", data = "data", script = null;
		for (int i = 0; i + 1 < args.Length; i += 2) {
			switch (args[i]) {
			case "--server": server = args[i + 1]; break;
			case "--resources": resources = args[i + 1]; break;
			case "--data": data = args[i + 1]; break;
			case "--width": Host.ScreenWidth = int.Parse(args[i + 1]); break;
			case "--height": Host.ScreenHeight = int.Parse(args[i + 1]); break;
			case "--script": script = args[i + 1]; break;
			case "--telephony": HardwareWrapper.telephony = args[i + 1] != "no"; break;
			default:
				Console.Error.WriteLine("usage: UnityPlayer [--server host:port] [--resources host:port/path] [--data folder] [--width w --height h] [--script file] [--telephony no]");
				return 2;
			}
		}
		setup(Path.GetFullPath(data), server, resources);
		Scenes.registerAll();

		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		if (script != null) foreach (string line in File.ReadAllLines(script)) lines.Enqueue(line);
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) lines.Enqueue(line);
		});
		reader.IsBackground = true;
		reader.Start();

		Host.LoadScene("CheckResourcesOnStart");
		while (!Host.QuitRequested) {
			string line;
			if (lines.TryDequeue(out line)) {
				string output = Commands.run(line);
				if (output.Length > 0) Console.WriteLine(output);
				Console.Out.Flush();
			} else {
				Host.RunUntil(() => !lines.IsEmpty, 1f);
			}
		}
		return 0;
	}

	// the player's data folder, and the game and resource servers in place of the addresses written in the code
	public static void setup(string dataFolder, string server, string resources)
	{
		Directory.CreateDirectory(dataFolder);
		Host.PersistentDataPath = dataFolder;
		int colon = server.LastIndexOf(':');
		ConnectUrl.URL = new ConnectUrl(server.Substring(0, colon), int.Parse(server.Substring(colon + 1)));
		for (int i = 0; i < AssetBundleManager.hosts.Length; i++) AssetBundleManager.hosts[i] = resources;
	}
}
