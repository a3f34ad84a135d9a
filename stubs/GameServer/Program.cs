// Stand-in for the game's servers: starts the game server and the resource (HTTP) server on 127.0.0.1 until killed.
using System;
using System.IO;
using System.Threading;

public static class ServerMain {
	public static void Main(string[] args) {
		int port = 4404, http = 8088;
		bool quiet = false;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--port") port = int.Parse(args[++i]);
			else if (args[i] == "--http") http = int.Parse(args[++i]);
			else if (args[i] == "--quiet") quiet = true;
		}
		GameServer server = new GameServer(port) { verbose = !quiet };
		server.start();
		new ResourceServer(http, bundlesFolder()).start();
		Console.Error.WriteLine("[server] resources on 127.0.0.1:" + http + "; commands: reconnect, drop, announce TEXT, land next, quit");
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line == "reconnect") server.sendAll(new PacketReconnect());
			else if (line == "drop") server.dropAll();
			else if (line.StartsWith("announce ")) lock (server.world) server.world.announcement = line.Substring(9).Trim();
			else if (line == "land next") server.landNext();
			else if (line == "quit") return;
		}
		Thread.Sleep(Timeout.Infinite);
	}

	// stubs/GameServer/bundles, found from the current folder or the program's folder upwards.
	public static string bundlesFolder() {
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
				string path = Path.Combine(d.FullName, "stubs", "GameServer", "bundles");
				if (Directory.Exists(path)) return path;
				if (File.Exists(Path.Combine(d.FullName, "GameServer.csproj"))) return Path.Combine(d.FullName, "bundles");
			}
		}
		return Path.GetFullPath("stubs/GameServer/bundles");
	}
}
