/*
 * A blocking TCP client resolves the host with DNS at construction and keeps the first address. It
 * connects the first time data is sent. send reports write failures as false. read polls for data
 * every 200 ms until a timeout, then drains whatever bytes have already arrived. disconnect closes
 * both the stream and the client and clears them, so a later send connects again.
 */
using System;
using System.Threading;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using UnityEngine;


internal class ClientTCP
	{
		readonly int sleepDelayMs = 200;

		private String remoteIP;
		private int remotePort;

		private TcpClient client;
		private NetworkStream networkStream;

		/// <summary>
		/// The default of 120 s applies when the two-argument constructor is used.
		/// </summary>
		private int readTimeoutSec = 120;
		
		public ClientTCP(String remoteHost, int remotePort, int readTimeOutSec) {
			IPHostEntry hostEntry = Dns.GetHostEntry (remoteHost);
			// A failed DNS lookup throws from the constructor.
			remoteIP = hostEntry.AddressList[0].ToString();

			this.remotePort = remotePort;

			readTimeoutSec = readTimeOutSec;
		}

		public ClientTCP(String remoteHost, int remotePort) {
			IPHostEntry hostEntry = Dns.GetHostEntry (remoteHost);
			remoteIP = hostEntry.AddressList[0].ToString();

			this.remotePort = remotePort;
		}

		public bool send(byte[] bytes, bool flush) {
			return send(bytes, bytes.Length, flush);
		}

		public bool send(byte[] bytes, int count, bool flush) {
			bool res = false;

			// The connect call sits outside the try, so a connection failure throws instead of
			// returning false.
			if(networkStream == null) { 
				connect();
			}
			try {
				networkStream.Write(bytes, 0, count);
				if(flush) networkStream.Flush();
				res = true;
			}
			catch (Exception) {
				res = false;
			}
			finally {
			}

			return res;
		}

		public bool send(string val, bool flush) {
			return send (stringToBytes (val), flush);
		}

		public bool isAvailable() {
			return networkStream != null && networkStream.DataAvailable;
		}

		/// <summary>
		/// read needs an open stream; call it only after send has connected.
		/// </summary>
		public byte[] read() {
			int count = 0;
			// With the default 120 s timeout, this makes 120 * 1000 / 200 = 600 polls of 200 ms
			// each.
			while(!networkStream.DataAvailable && count++ < readTimeoutSec * 1000 / sleepDelayMs) {
				Thread.Sleep(sleepDelayMs);
			}

			// Returns null when no data arrives before the timeout.
			if(!networkStream.DataAvailable) {
				return null;
			}

			byte[] res = null;
			MemoryStream stream = new MemoryStream();

			byte[] buf = new byte[1024];
			int readed;
			try {
				// Reads only while the socket reports bytes already received, so data that arrives
				// later is left for the next read.
				while(client.Available > 0) {
					readed = networkStream.Read(buf, 0, buf.Length);
					stream.Write(buf, 0, readed);
				}
				res = stream.ToArray();
			}
			catch(Exception e) {
				res = null;
				Debug.LogError(e.Message);
			}
			finally {
			}

			return res;
		}

		public void connect() {
			client = new TcpClient(remoteIP, remotePort);

			networkStream = client.GetStream();
		}

		public void disconnect() 
		{
			close();
		}


		private void close() 
		{
			// Both fields are set to null, so isConnected turns false and the next send
			// reconnects.
			if (networkStream != null)
			{
				networkStream.Close();
				networkStream = null;
			}

			if (client != null)
			{
				client.Close();
				client = null;
			}
		}

		public bool isConnected() {
			return client != null && client.Connected;
		}

		static byte[] stringToBytes(string str)
		{
			return Encoding.UTF8.GetBytes(str);
		}

		static string bytesToString(byte[] bytes) {
			return Encoding.UTF8.GetString(bytes);
		}
	}
