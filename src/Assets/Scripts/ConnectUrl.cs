/*
 * Holds a host name and port; the static URL field gives one shared default instance.
 */
using UnityEngine;

public class ConnectUrl
{
	public static ConnectUrl URL = new ConnectUrl("s0.game-server.example", 4404);

	public string ip;
	public int port;

	public ConnectUrl(string ip, int port) {
		this.ip = ip;
		this.port = port;
	}

}
