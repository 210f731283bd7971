// Stand-in for the publisher's ad server: an HTTP server on 127.0.0.1 that the scripts reach as a
// proxy (absolute request URLs), answering each script from what it sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Serves each loopback connection on its own task: reads the request head byte by byte up to the
/// blank line, then exactly Content-Length body bytes, merges query and form fields, and picks the
/// reply from the last path segment and the first host label; images are black PNGs built in memory
/// with their own CRC, and detect.pl logs a first launch once per app and device pair, in a set
/// shared under a lock.
/// </summary>
public class AdServer {
	TcpListener listener;
	HashSet<string> launches = new HashSet<string>();

	/// <summary>Listens on the port (0: a free one) and gives the port.</summary>
	public int Start(int port) {
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(Accept);
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	public void Stop() { listener.Stop(); }

	async Task Accept() {
		while (true) {
			TcpClient client = await listener.AcceptTcpClientAsync();
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client) {
		using (client)
		using (NetworkStream stream = client.GetStream()) {
			MemoryStream head = new MemoryStream();
			while (!head.ToArray().Skip(Math.Max(0, (int)head.Length - 4)).SequenceEqual(new byte[] { 13, 10, 13, 10 })) {
				int b = stream.ReadByte();
				if (b < 0) return;
				head.WriteByte((byte)b);
			}
			string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
			string[] request = lines[0].Split(' ');
			string length = lines.Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Select(l => l.Substring(15).Trim()).FirstOrDefault();
			byte[] body = new byte[length == null ? 0 : int.Parse(length)];
			for (int read = 0; read < body.Length; ) read += stream.Read(body, read, body.Length - read);
			Uri uri = new Uri(request[1]);
			Dictionary<string, string> fields = Fields(uri.Query.TrimStart('?') + "&" + Encoding.UTF8.GetString(body));
			string status = "200 OK", location = null;
			byte[] answer = Answer(uri, fields, ref status, ref location);
			Console.WriteLine("adserver: " + request[0] + " " + uri + " " + string.Join("&", fields.Select(f => f.Key + "=" + f.Value)) + " -> " + status + (location != null ? " " + location : ""));
			string reply = "HTTP/1.1 " + status + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n" + (location != null ? "Location: " + location + "\r\n" : "") + "\r\n";
			stream.Write(Encoding.ASCII.GetBytes(reply));
			stream.Write(answer);
		}
	}

	static Dictionary<string, string> Fields(string encoded) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in encoded.Split('&').Where(p => p.Contains('=')))
			fields[Uri.UnescapeDataString(pair.Substring(0, pair.IndexOf('=')))] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1).Replace('+', ' '));
		return fields;
	}

	byte[] Answer(Uri uri, Dictionary<string, string> fields, ref string status, ref string location) {
		string script = uri.Segments.Last(), app = uri.Host.Split('.')[0], value;
		switch (script) {
		case "check.pl":
			return Encoding.UTF8.GetBytes(app + ",puzzle,racer,words");
		case "pread.pl":
		case "postad.pl":
			fields.TryGetValue("r_adtype", out value);
			return value == "l" ? Png(480, 320) : Png(320, 480);
		case "appspot.pl":
			return Png(128, 128);
		case "redirect.pl":
			fields.TryGetValue("app_ver", out value);
			status = "302 Found";
			location = uri.Host.Contains(".android.") ? "market://details?id=" + value : "http://itunes.apple.com/app/" + value;
			return new byte[0];
		case "more_apps.pl":
			status = "302 Found";
			location = "market://search?q=pub:" + uri.Host.Split('.')[1];
			return new byte[0];
		case "detect.pl":
			string isu, appId;
			if (!fields.TryGetValue("isu", out isu) || !fields.TryGetValue("app_id", out appId) || isu == "") break;
			lock (launches)
				if (launches.Add(appId + "/" + isu)) Console.WriteLine("adserver: first launch of " + appId + " on " + isu);
			return Encoding.UTF8.GetBytes("OK");
		}
		status = "404 Not Found";
		return Encoding.UTF8.GetBytes("Not Found");
	}

	/// <summary>A blank (black) PNG placeholder of the given size.</summary>
	static byte[] Png(int width, int height) {
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
		MemoryStream pixels = new MemoryStream();
		using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal)) z.Write(new byte[(width * 3 + 1) * height]);
		Chunk(png, "IDAT", pixels.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream png, string type, byte[] data) {
		byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint crc = 0xFFFFFFFF;
		foreach (byte b in typed) {
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
		}
		png.Write(BigEndian(data.Length));
		png.Write(typed);
		png.Write(BigEndian((int)~crc));
	}

	static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
}
