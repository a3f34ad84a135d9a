// Stand-in for the game server: a TCP listener on 127.0.0.1, one thread per client session, the project's codec on the wire.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer {
	public readonly World world = new World();
	public readonly ConcurrentQueue<PacketType> received = new ConcurrentQueue<PacketType>();
	public readonly ConcurrentQueue<Packet> receivedPackets = new ConcurrentQueue<Packet>();
	public readonly List<Session> sessions = new List<Session>();
	public bool verbose;
	public int pingSeconds = 20;
	private readonly TcpListener listener;
	private volatile bool running;

	public GameServer(int port) {
		listener = new TcpListener(IPAddress.Loopback, port);
	}

	public int port { get { return ((IPEndPoint) listener.LocalEndpoint).Port; } }

	public void start() {
		listener.Start();
		running = true;
		new Thread(acceptLoop) { IsBackground = true, Name = "game-accept" }.Start();
		log("game server on 127.0.0.1:" + port);
	}

	public void stop() {
		running = false;
		listener.Stop();
		dropAll();
	}

	// Closes every client link (the client then shows its reconnect box).
	public void dropAll() {
		foreach (Session s in snapshot()) s.close();
	}

	public void sendAll(Packet packet) {
		foreach (Session s in snapshot()) s.send(packet);
	}

	// the console's `land next`: every land's phase ends now
	public void landNext() {
		lock (world) {
			foreach (Land l in world.lands.Values) {
				l.phaseEnds = World.now();
				world.land(l.loc);
			}
			landsMoved();
		}
	}

	// the online members of the clans whose lands moved on get their clan's lands again
	public void landsMoved() {
		while (world.landClans.Count > 0) {
			Clan c = world.clan(world.landClans.First());
			world.landClans.Remove(world.landClans.First());
			if (c != null) foreach (Session s in snapshot()) if (s.account != null && c.members.Contains(s.account.hero.id)) s.send(s.landOwnList(c));
		}
	}

	public List<Session> snapshot() {
		lock (sessions) return new List<Session>(sessions);
	}

	public void log(string line) {
		if (verbose) Console.Error.WriteLine("[server] " + line);
	}

	private void acceptLoop() {
		while (running) {
			try {
				TcpClient client = listener.AcceptTcpClient();
				Session s = new Session(this, client);
				lock (sessions) sessions.Add(s);
				new Thread(s.run) { IsBackground = true, Name = "game-session" }.Start();
			} catch (Exception ex) {
				if (running) log("accept: " + ex.Message);
			}
		}
	}

	private static readonly PacketTypeManager types = new PacketTypeManager();

	public static PacketType typeOf(Packet packet) {
		return types.getPacketType(packet.GetType());
	}

	internal void ended(Session s) {
		lock (sessions) sessions.Remove(s);
	}
}

public partial class Session {
	public readonly GameServer server;
	public UserAccount account;
	public bool cached;
	private readonly TcpClient client;
	private readonly NetworkStream stream;

	public Session(GameServer server, TcpClient client) {
		this.server = server;
		this.client = client;
		stream = client.GetStream();
	}

	public World world { get { return server.world; } }

	public void run() {
		server.log("client connected");
		send(new PacketInitOk { path = "Init" });
		int pings = 0;
		System.Threading.Timer ping = new System.Threading.Timer(_ => { send(new PacketPing(++pings)); healthBack(); }, null, 0, server.pingSeconds * 1000);
		PacketCodec codec = new PacketCodec();
		byte[] buf = new byte[8192];
		try {
			int n;
			while ((n = stream.Read(buf, 0, buf.Length)) > 0) {
				foreach (Packet p in codec.read(buf, n)) {
					server.received.Enqueue(GameServer.typeOf(p));
					server.receivedPackets.Enqueue(p);
					server.log("<- " + GameServer.typeOf(p));
					lock (world) {
						handle(p);
						server.landsMoved();
					}
				}
			}
		} catch (Exception ex) {
			server.log("session: " + ex.Message);
		}
		ping.Dispose();
		close();
		server.ended(this);
		server.log("client gone");
	}

	public void send(Packet packet) {
		byte[] bytes = Encoding.UTF8.GetBytes(PacketCodec.encode(packet));
		try {
			lock (stream) stream.Write(bytes, 0, bytes.Length);
			server.log("-> " + GameServer.typeOf(packet));
		} catch (Exception ex) {
			server.log("send: " + ex.Message);
		}
	}

	public void close() {
		client.Close();
	}
}
