// The stand-in game server's web side: a minimal HTTP/1.1 server (one request per connection)
// routing by path, since the client keeps path and query and swaps only scheme and host.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
    public partial class StandInServer
    {
        private readonly List<string> receipts = new List<string>();
        private readonly List<string> webRequests = new List<string>();
        private int nextTransaction = 1;

        // The purchase tokens posted for validation, in order.
        public string[] Receipts
        {
            get { lock (gate) { return receipts.ToArray(); } }
        }

        // Every web request served, as "METHOD /path?query".
        public string[] WebRequests
        {
            get { lock (gate) { return webRequests.ToArray(); } }
        }

        private void ServeHttp(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 10000;
                    NetworkStream stream = client.GetStream();
                    byte[] buffer = new byte[65536];
                    int length = 0;
                    int headEnd;
                    while ((headEnd = Encoding.ASCII.GetString(buffer, 0, length).IndexOf("\r\n\r\n")) < 0)
                    {
                        int n = length < buffer.Length ? stream.Read(buffer, length, buffer.Length - length) : 0;
                        if (n <= 0)
                        {
                            return;
                        }
                        length += n;
                    }
                    string head = Encoding.ASCII.GetString(buffer, 0, headEnd);
                    // Read the body the client sends (unused) so that closing does not reset the connection.
                    Match contentLength = Regex.Match(head, @"\r\nContent-Length:\s*(\d+)", RegexOptions.IgnoreCase);
                    int bodyLeft = contentLength.Success ? int.Parse(contentLength.Groups[1].Value) - (length - headEnd - 4) : 0;
                    while (bodyLeft > 0)
                    {
                        int n = stream.Read(buffer, 0, Math.Min(buffer.Length, bodyLeft));
                        if (n <= 0)
                        {
                            break;
                        }
                        bodyLeft -= n;
                    }
                    string[] requestLine = head.Split("\r\n")[0].Split(' ');
                    (int status, string type, byte[] body) = Route(requestLine[0], requestLine[1]);
                    string answer = "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : "Error") + "\r\nContent-Type: " + type
                        + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(answer));
                    stream.Write(body);
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is FormatException || e is IndexOutOfRangeException)
                {
                    // A broken or malformed request gets no answer.
                }
            }
        }

        private (int, string, byte[]) Route(string method, string target)
        {
            lock (gate)
            {
                webRequests.Add(method + " " + target);
                int q = target.IndexOf('?');
                string path = (q < 0 ? target : target.Substring(0, q)).TrimEnd('/');
                Dictionary<string, string> query = new Dictionary<string, string>();
                foreach (string pair in (q < 0 ? string.Empty : target.Substring(q + 1)).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split('=', 2);
                    query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
                }
                string Arg(string key) => query.TryGetValue(key, out string v) ? v : string.Empty;

                if (path == string.Empty)
                {
                    return Text(200, "ok");
                }
                if (Regex.IsMatch(path, @"^/[^/]+/config/[^/]+/json_user_config\.json$"))
                {
                    JsonObject userConfig = JsonNode.Parse(GameData.Text("user_config.json").Replace("{base}", WebBase)).AsObject();
                    userConfig.Remove("_comment");
                    return Json(200, userConfig);
                }
                if (Regex.IsMatch(path, @"^/baconfig/[^/]+/common\.json$"))
                {
                    JsonObject channels = new JsonObject();
                    foreach (JsonNode channel in Channels)
                    {
                        channels[channel["id"].ToString()] = new JsonArray(channel["pm"].AsArray().Select(pm => (JsonNode)(long)pm["amount"]).ToArray());
                    }
                    return Json(200, new JsonObject { ["bachannel"] = channels });
                }
                switch (path)
                {
                    case "/store/trans_id.php":
                        return int.TryParse(Arg("uid"), out int uid)
                            ? Text(200, "TR" + nextTransaction++ + "U" + uid)
                            : Text(400, "uid missing");
                    case "/store/iap_validate.php":
                        string token = Arg("reciept");
                        if (token.Length == 0)
                        {
                            return Json(400, Result(1, "receipt token missing"));
                        }
                        if (receipts.Contains(token))
                        {
                            return Json(200, Result(2, "receipt already validated"));
                        }
                        receipts.Add(token);
                        return Json(200, Result(0, "ok"));
                    case "/bommau/init":
                        PlayerState p = players.Find(x => x.Id.ToString() == Arg("uid"));
                        string page = "<!DOCTYPE html><html><head><title>Top up</title></head><body><h1>Top up</h1>"
                            + "<p>Player: " + WebUtility.HtmlEncode(p != null ? p.FullName + " (" + p.Id + ")" : Arg("uid")) + "</p>"
                            + "<p>Channel: " + WebUtility.HtmlEncode(Arg("cate")) + "</p><p>Price: " + WebUtility.HtmlEncode(Arg("price"))
                            + "</p><p>Chips: " + WebUtility.HtmlEncode(Arg("chip")) + "</p></body></html>";
                        return (200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(page));
                    case "/img/km.png":
                        return (200, "image/png", Png(255, 200, 0));
                    case "/login-log":
                        return int.TryParse(Arg("uid"), out int loggedUid) && players.Any(x => x.Id == loggedUid)
                            ? Json(200, Result(0, "ok"))
                            : Json(400, Result(1, "unknown uid"));
                    case "/logout":
                        string sig = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(Arg("session") + Arg("timecurrent") + (string)config["logoutSalt"])));
                        return string.Equals(sig, Arg("sig"), StringComparison.OrdinalIgnoreCase)
                            ? Json(200, Result(0, "ok"))
                            : Json(403, Result(1, "bad signature"));
                }
                return Text(404, "not found");
            }
        }

        private static JsonObject Result(int errorCode, string msg) => new JsonObject { ["errorCode"] = errorCode, ["msg"] = msg };

        private static (int, string, byte[]) Text(int status, string text) => (status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));

        private static (int, string, byte[]) Json(int status, JsonNode json) => (status, "application/json", Encoding.UTF8.GetBytes(json.ToJsonString(JsonOptions)));

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // A 1x1 PNG of one colour: signature, IHDR, IDAT (zlib of one filtered row), IEND.
        private static byte[] Png(byte r, byte g, byte b)
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                z.Write(new byte[] { 0, r, g, b });
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte x in typed)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            png.Write(BigEndian((uint)data.Length));
            png.Write(typed);
            png.Write(BigEndian(~crc));
        }

        private static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
    }
}
