// Stand-in for the time server that TimeProvider asks: a small HTTP server on loopback that
// answers every request with the current time. The host starts it and points TimeProvider at it.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class TimeServer {
	static TcpListener listener;

	/// <summary>Starts once, on a free loopback port; returns its address.</summary>
	public static string Start() {
		if (listener == null) {
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}
		return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
	}

	static void Serve() {
		while (true) {
			try {
				Answer(listener.AcceptTcpClient());
			} catch (IOException) {
			} catch (SocketException) {
			}
		}
	}

	static void Answer(TcpClient connection) {
		using (TcpClient client = connection)
		using (NetworkStream stream = client.GetStream()) {
			var reader = new StreamReader(stream, Encoding.ASCII);
			for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine()) { }
			byte[] body = Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
	}
}
