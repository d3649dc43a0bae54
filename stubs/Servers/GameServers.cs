// Stand-in for the game's servers: the house ad server (AdManager / Ad: ad XML, picture, click), game parameters and
// gifts (GameParameters), the partner portal (GarlezoManager: activation, config texts, score upload, infos), purchase
// tracking (InAppPurchaseTracking), push registration (UrbanAirship), social infos (SocialNetworkDALTELIXManager), the
// asset-bundle place (ManageAssetBundles, CharacterGenerator, SpeciesTree, AccessoriesManager) and the "more games" page.
// One small HTTP server on 127.0.0.1. Signed requests are checked the way the game signs them: MD5 hex of the UTF-8 of
// "<input>_<key>" with the key the host gives both sides. What must outlive a run (gifts given, portal subscribers and
// scores, push tokens) is kept in servers.txt in the folder given at start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using UnityEngine;

public static class GameServers
{
	// A house ad: its id, a line of text per language, the colour of its picture.
	public class Campaign { public string id, textEnglish, textFrench; public Color32 colour; }
	// A gift: every device gets it once; nodes are the GameParameters answer nodes (CREDITS, ADN, item names, PACKAGE_*).
	public class Gift { public string id, titleEnglish, msgEnglish, titleFrench, msgFrench; public string[,] nodes; }

	public static readonly List<Campaign> campaigns = new List<Campaign> {
		new Campaign { id = "starterpack", textEnglish = "Starter pack: headstarts and a magnet!", textFrench = "Pack de départ : départs lancés et aimant !", colour = new Color32(220, 120, 30, 255) },
		new Campaign { id = "challenges", textEnglish = "Enter the challenges and win prizes!", textFrench = "Participez aux défis et gagnez des lots !", colour = new Color32(40, 140, 200, 255) },
		new Campaign { id = "species", textEnglish = "Mutate your chicken: new species!", textFrench = "Faites muter votre poulet : nouvelles espèces !", colour = new Color32(90, 170, 60, 255) } };

	public static readonly List<Gift> gifts = new List<Gift> {
		new Gift { id = "WELCOME",
			titleEnglish = "Welcome gift", msgEnglish = "500 credits, 5 DNA, a headstart, a magnet, a mission skip and a small package are yours.",
			titleFrench = "Cadeau de bienvenue", msgFrench = "500 crédits, 5 ADN, un départ lancé, un aimant, une mission passée et un petit paquet pour vous.",
			nodes = new string[,] { { "CREDITS", "500" }, { "ADN", "5" }, { "HEADSTART", "1" }, { "MAGNET", "1" }, { "SKIP_MISSION_1", "1" }, { "PACKAGE_SMALL", "1" } } } };

	static TcpListener s_Listener;
	static string s_Folder, s_Key;
	static readonly object s_Lock = new object();
	// persisted: "gift\tudid\tgiftId", "subscriber\tudid", "score\tudid\tpseudo\tbest", "push\tudid\ttoken"
	static readonly HashSet<string> s_GiftsGiven = new HashSet<string>();
	static readonly HashSet<string> s_Subscribers = new HashSet<string>();
	static readonly Dictionary<string, KeyValuePair<string, int>> s_BestScores = new Dictionary<string, KeyValuePair<string, int>>();
	static readonly Dictionary<string, string> s_PushTokens = new Dictionary<string, string>();
	// in memory: ad rotation per device, tracking records
	static readonly Dictionary<string, int> s_AdRotation = new Dictionary<string, int>();
	public static readonly List<string> tracked = new List<string>();

	public static string baseUrl { get; private set; }

	// Starts listening on 127.0.0.1:port (0: a free port); returns the base URL "http://127.0.0.1:port/".
	public static string Start(string folder, string key, int port)
	{
		Stop();
		s_Folder = folder;
		s_Key = key;
		Directory.CreateDirectory(folder);
		Load();
		s_Listener = new TcpListener(IPAddress.Loopback, port);
		s_Listener.Start();
		baseUrl = "http://127.0.0.1:" + ((IPEndPoint)s_Listener.LocalEndpoint).Port + "/";
		TcpListener listener = s_Listener;
		new Thread(() => Accept(listener)) { IsBackground = true, Name = "GameServers" }.Start();
		Console.WriteLine("[server] listening at " + baseUrl);
		return baseUrl;
	}

	public static void Stop()
	{
		if (s_Listener == null) return;
		s_Listener.Stop();
		s_Listener = null;
	}

	static void Accept(TcpListener listener)
	{
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Serve(client));
		}
	}

	// One request per connection: "GET /path?query HTTP/1.1", headers, answer with Connection: close.
	static void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			try
			{
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
				while (!string.IsNullOrEmpty(reader.ReadLine())) { }
				string target = requestLine.Length > 1 ? requestLine[1] : "/";
				int q = target.IndexOf('?');
				string path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
				Dictionary<string, string> query = ParseQuery(q < 0 ? "" : target.Substring(q + 1));

				Answer a;
				lock (s_Lock) a = Route(path, query);
				Console.WriteLine("[server] " + path + " -> " + a.status + " " + a.note);

				byte[] body = a.bytes ?? Encoding.UTF8.GetBytes(a.text ?? "");
				StringBuilder head = new StringBuilder();
				head.Append("HTTP/1.1 " + a.status + " " + (a.status == 200 ? "OK" : a.status == 302 ? "Found" : a.status == 403 ? "Forbidden" : "Not Found") + "\r\n");
				head.Append("Content-Type: " + a.type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n");
				if (a.location != null) head.Append("Location: " + a.location + "\r\n");
				head.Append("\r\n");
				byte[] h = Encoding.ASCII.GetBytes(head.ToString());
				stream.Write(h, 0, h.Length);
				stream.Write(body, 0, body.Length);
			}
			catch (Exception e) { Console.WriteLine("[server] ! " + e.Message); }
		}
	}

	class Answer { public int status = 200; public string type = "text/xml; charset=utf-8", text, note = "", location; public byte[] bytes; }

	static Answer Xml(string root, string content, string note) { return new Answer { text = "<?xml version=\"1.0\" encoding=\"utf-8\"?><" + root + ">" + content + "</" + root + ">", note = note }; }
	static Answer Refused(string root, string why) { Answer a = Xml(root, X("Error", why), why); a.status = 403; return a; }
	static Answer NotFound(string path) { return new Answer { status = 404, type = "text/plain", text = "no " + path, note = "not found" }; }
	static string X(string name, object value) { return "<" + name + ">" + SecurityElement.Escape(Convert.ToString(value, CultureInfo.InvariantCulture)) + "</" + name + ">"; }

	static Dictionary<string, string> ParseQuery(string s)
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		foreach (string pair in s.Split('&'))
		{
			if (pair.Length == 0) continue;
			int e = pair.IndexOf('=');
			string k = e < 0 ? pair : pair.Substring(0, e), v = e < 0 ? "" : pair.Substring(e + 1);
			d[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
		}
		return d;
	}

	static string P(Dictionary<string, string> q, string name) { string v; return q.TryGetValue(name, out v) ? v : ""; }

	// The game's signature: MD5 of "<input>_<key>" as UTF-8, 32 lower-case hex digits.
	public static string Sign(string input)
	{
		byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(input + "_" + s_Key));
		return string.Concat(hash.Select(b => b.ToString("x2")));
	}

	static bool French(Dictionary<string, string> q) { return P(q, "lang") == "French"; }

	static Answer Route(string path, Dictionary<string, string> q)
	{
		string[] parts = path.Trim('/').Split('/');
		string service = parts[0], op = parts.Length > 1 ? parts[1] : "";
		switch (service)
		{
			case "ads": return op == "request" ? AdRequest(q) : op == "pix" && parts.Length > 2 ? AdPicture(parts[2]) : op == "click" ? AdClick(q) : NotFound(path);
			case "params": return Parameters(q);
			case "garlezo": return Garlezo(op, q);
			case "tracking": return Tracking(op, q);
			case "push": return op == "register" ? Push(q) : NotFound(path);
			case "social": return Social(q);
			case "bundles": return Bundle(parts.Length > 1 ? parts[parts.Length - 1] : "");
			case "moregames": return MoreGames(q);
		}
		return NotFound(path);
	}

	// ---------------------------------------------------------------- ads

	// <Ad> with the next campaign for this device: a picture on this server sized from the requested slot
	// (adW x adH, at most 256 pixels a side, MaxScale bringing it back to the slot), its text, its click URL, times.
	static Answer AdRequest(Dictionary<string, string> q)
	{
		string place = P(q, "placeId");
		if (P(q, "k") != s_Key)
			return Xml("Ad", X("Error", "unknown key") + X("NxtAdTime", 60), "refused: unknown key");
		string rotationKey = P(q, "udid");
		int n;
		s_AdRotation.TryGetValue(rotationKey, out n);
		s_AdRotation[rotationKey] = n + 1;
		Campaign c = campaigns[n % campaigns.Count];

		int slotW, slotH;
		if (!int.TryParse(P(q, "adW"), out slotW) || slotW <= 0) slotW = 320;
		if (!int.TryParse(P(q, "adH"), out slotH) || slotH <= 0) slotH = 240;
		float s = Math.Min(1f, 256f / Math.Max(slotW, slotH));
		int w = Math.Max(16, (int)(slotW * s)), h = Math.Max(16, (int)(slotH * s));
		string pix = baseUrl + "ads/pix/" + c.id + "_" + w + "x" + h + ".png";
		string click = baseUrl + "ads/click?ad=" + c.id + "&placeId=" + place + "&udid=" + P(q, "udid");
		bool splash = place == "SplashScreen";
		return Xml("Ad",
			X("CreaURL", pix) + X("ClickURL", click) + X("Text", French(q) ? c.textFrench : c.textEnglish) + X("Target", "Browser")
			+ X("MaxScale", ((float)slotW / w).ToString("0.###", CultureInfo.InvariantCulture))
			+ X("DispTime", splash ? 3 : 10) + (splash ? "" : X("NxtAdTime", 30)),
			place + ": " + c.id + " " + w + "x" + h);
	}

	// "<campaign>_<w>x<h>.png": the campaign's colour with a white frame and lighter stripes, made as a Texture2D.
	static Answer AdPicture(string file)
	{
		string name = Path.GetFileNameWithoutExtension(file);
		int u = name.LastIndexOf('_'), x = name.LastIndexOf('x');
		Campaign c = u < 0 ? null : campaigns.FirstOrDefault(k => k.id == name.Substring(0, u));
		int w, h;
		if (c == null || x < u || !int.TryParse(name.Substring(u + 1, x - u - 1), out w) || !int.TryParse(name.Substring(x + 1), out h) || w < 9 || h < 9 || w > 256 || h > 256)
			return NotFound(file);
		Color32 light = new Color32((byte)((c.colour.r + 255) / 2), (byte)((c.colour.g + 255) / 2), (byte)((c.colour.b + 255) / 2), 255);
		Color32 white = new Color32(255, 255, 255, 255);
		Color32[] px = new Color32[w * h];
		for (int j = 0; j < h; j++)
			for (int i = 0; i < w; i++)
				px[j * w + i] = i < 2 || j < 2 || i >= w - 2 || j >= h - 2 ? white : ((i + j) / 8) % 2 == 0 ? c.colour : light;
		Texture2D t = new Texture2D(w, h, TextureFormat.RGB24, false);
		t.SetPixels32(px);
		return new Answer { type = "image/png", bytes = t.EncodeToPNG(), note = file };
	}

	static Answer AdClick(Dictionary<string, string> q)
	{
		return new Answer { status = 302, type = "text/plain", text = "", location = baseUrl + "moregames/?from=ad&ad=" + P(q, "ad"), note = "click on " + P(q, "ad") };
	}

	static Answer MoreGames(Dictionary<string, string> q)
	{
		StringBuilder sb = new StringBuilder("<html><body><h1>More games</h1><ul>");
		foreach (Campaign c in campaigns)
			sb.Append("<li>" + SecurityElement.Escape(French(q) ? c.textFrench : c.textEnglish) + "</li>");
		return new Answer { type = "text/html; charset=utf-8", text = sb.Append("</ul></body></html>").ToString(), note = "from " + P(q, "from") };
	}

	// ---------------------------------------------------------------- game parameters and gifts

	// <GARLEZO> with every gift this device has not had yet (alert, credits, DNA, items, packages); each is then
	// recorded as given.
	static Answer Parameters(Dictionary<string, string> q)
	{
		string udid = P(q, "udid");
		if (udid.Length == 0 || P(q, "hmac") != Sign(udid)) return Refused("PARAMETERS", "bad signature");
		Dictionary<string, int> values = new Dictionary<string, int>();
		List<string> titles = new List<string>(), messages = new List<string>(), given = new List<string>();
		foreach (Gift g in gifts)
		{
			if (!s_GiftsGiven.Add(udid + "\t" + g.id)) continue;
			given.Add(g.id);
			titles.Add(French(q) ? g.titleFrench : g.titleEnglish);
			messages.Add(French(q) ? g.msgFrench : g.msgEnglish);
			for (int i = 0; i < g.nodes.GetLength(0); i++)
			{
				int v;
				values.TryGetValue(g.nodes[i, 0], out v);
				values[g.nodes[i, 0]] = v + int.Parse(g.nodes[i, 1], CultureInfo.InvariantCulture);
			}
		}
		if (given.Count > 0) Save();
		string content = given.Count == 0 ? "" : X("ALERT_TITLE", string.Join(" / ", titles)) + X("ALERT_MSG", string.Join("\n", messages));
		foreach (KeyValuePair<string, int> kv in values)
			content += X(kv.Key, kv.Value);
		return Xml("GARLEZO", content, given.Count == 0 ? "no new gift" : "gifts " + string.Join(",", given));
	}

	// ---------------------------------------------------------------- partner portal

	static Answer Garlezo(string op, Dictionary<string, string> q)
	{
		string udid = P(q, "udid");
		bool fr = French(q);
		switch (op)
		{
			case "access":
				if (P(q, "hmac") != Sign(udid)) return Xml("GARLEZO", X("Activate", 0), "not activated: bad signature");
				return Xml("GARLEZO", X("Activate", 1) + X("url", baseUrl + "garlezo/config"), "activated");
			case "config":
				{
					if (P(q, "hmac") != Sign(udid)) return Refused("GARLEZO_ERROR", "bad signature");
					bool subscriber = s_Subscribers.Contains(udid);
					string best = BestText(udid, fr);
					string page = baseUrl + "garlezo/page?udid=" + udid;
					string content = X("Subscriber", subscriber ? 1 : 0) + X("UrlGarlezo", page) + X("UrlScore", baseUrl + "garlezo/score") + X("UrlInfos", baseUrl + "garlezo/infos");
					foreach (string from in new[] { "MenuPopup", "GameOverPopup", "PlayPopup", "OptionsChallenge", "Logo" })
						content += X("UrlGarlezoFrom" + from, page + "&from=" + from);
					content += X("TextOnlineSubscriberButtonMenu", fr ? "Mes défis" : "My challenges")
						+ X("TextOnlineNonSubscriberButtonMenu", fr ? "Défis" : "Challenges")
						+ X("TextOnlineSubscriberPopupMenu", (fr ? "Vos scores comptent pour les lots. " : "Your scores count for the prizes. ") + best)
						+ X("TextOnlineNonSubscriberPopupMenu", (fr ? "Inscrivez-vous pour jouer aux défis et gagner des lots. " : "Sign up to play the challenges and win prizes. ") + best)
						+ X("TextOnlineSubscriberPopupPlay", fr ? "Ce score comptera pour les défis." : "This run counts for the challenges.")
						+ X("TextOnlineNonSubscriberPopupPlay", fr ? "Inscrivez-vous pour que vos scores comptent." : "Sign up so that your scores count.")
						+ X("TextOnlineSubscriberGameOver", best)
						+ X("TextOnlineNonSubscriberGameOver", (fr ? "Inscrivez-vous pour les lots. " : "Sign up for the prizes. ") + best);
					return Xml("GARLEZO", content, subscriber ? "config: subscriber" : "config: not subscribed");
				}
			case "score":
				{
					string pseudo = P(q, "pseudo"), team = P(q, "team");
					int score, time;
					if (!int.TryParse(P(q, "score"), out score) || !int.TryParse(P(q, "time"), out time)
						|| P(q, "hmac") != Sign(string.Format("{0}_{1}_{2}_{3}_{4}", udid, pseudo, team, score, time)))
						return Refused("GARLEZO_ERROR", "bad signature");
					KeyValuePair<string, int> old;
					if (!s_BestScores.TryGetValue(udid, out old) || score > old.Value)
					{
						s_BestScores[udid] = new KeyValuePair<string, int>(pseudo, score);
						Save();
					}
					string text = (fr ? "Score de défi : " : "Challenge score: ") + score + ". " + BestText(udid, fr);
					return Xml("GARLEZO", X("TextOnlineSubscriberGameOver", text) + X("TextOnlineNonSubscriberGameOver", (fr ? "Inscrivez-vous pour les lots. " : "Sign up for the prizes. ") + text), "score " + score + " in " + time + " s");
				}
			case "infos":
				{
					if (P(q, "hmac") != Sign(udid)) return Refused("GARLEZO_ERROR", "bad signature");
					StringBuilder sb = new StringBuilder();
					foreach (KeyValuePair<string, KeyValuePair<string, int>> kv in s_BestScores.OrderByDescending(k => k.Value.Value).Take(10))
						sb.Append("<PLAYER Name=\"" + SecurityElement.Escape(kv.Value.Key == "NA" ? "" : kv.Value.Key) + "\" Score=\"" + kv.Value.Value + "\" />");
					return Xml("GARLEZO", sb.ToString(), "top " + Math.Min(10, s_BestScores.Count));
				}
			case "page":
				// the portal's page: opening it signs the device up
				if (udid.Length > 0 && s_Subscribers.Add(udid)) Save();
				return new Answer { type = "text/html; charset=utf-8", text = "<html><body><h1>Challenges</h1><p>" + SecurityElement.Escape(BestText(udid, fr)) + "</p></body></html>", note = "page, subscribed " + udid };
		}
		return NotFound("garlezo/" + op);
	}

	static string BestText(string udid, bool fr)
	{
		KeyValuePair<string, int> best;
		if (!s_BestScores.TryGetValue(udid, out best))
			return fr ? "Aucun score de défi pour l'instant." : "No challenge score yet.";
		int rank = 1 + s_BestScores.Values.Count(v => v.Value > best.Value);
		return string.Format(fr ? "Meilleur score : {0}, rang {1} sur {2}." : "Best score: {0}, rank {1} of {2}.", best.Value, rank, s_BestScores.Count);
	}

	// ---------------------------------------------------------------- tracking, push, social

	// buy (cid), spend and win (item), each with its count c, signed over "<udid>_<item>_<c>".
	static Answer Tracking(string op, Dictionary<string, string> q)
	{
		string item = op == "buy" ? P(q, "cid") : P(q, "item"), c = P(q, "c"), udid = P(q, "udid");
		if (op != "buy" && op != "spend" && op != "win") return NotFound("tracking/" + op);
		if (P(q, "hmac") != Sign(udid + "_" + item + "_" + c)) return Refused("TRACKING", "bad signature");
		tracked.Add(op + " " + item + " " + c + " " + udid);
		return Xml("TRACKING", X("Status", "OK") + X("Event", op) + X("Item", item) + X("C", c), op + " " + item + " x" + c + " acknowledged");
	}

	// the push token of a device, signed over "<udid><token>".
	static Answer Push(Dictionary<string, string> q)
	{
		string udid = P(q, "udid"), token = P(q, "token");
		if (token.Length == 0 || P(q, "hmac") != Sign(udid + token)) return Refused("PUSH", "bad signature");
		s_PushTokens[udid] = token;
		Save();
		return Xml("PUSH", X("Status", "OK"), "token registered");
	}

	static Answer Social(Dictionary<string, string> q)
	{
		string udid = P(q, "udid");
		if (P(q, "hmac") != Sign(udid)) return Refused("SOCIAL_ERROR", "bad signature");
		string title = P(q, "title");
		return Xml("SOCIALNETWORK",
			X("FacebookMessage", French(q) ? "Je cours avec mon poulet dans " + title + " !" : "I'm running with my chicken in " + title + "!")
			+ X("FacebookLink", baseUrl + "moregames/?from=facebook")
			+ X("FacebookLinkName", title), "infos for " + title);
	}

	// ---------------------------------------------------------------- asset bundles

	// The bundle files are the ones the host serves by file name (AssetBundle.Serve); their bytes are the text of a
	// TextAsset, or the object's name.
	static Answer Bundle(string file)
	{
		UnityEngine.Object o = AssetBundle.Served(file);
		if (o == null) return NotFound("bundles/" + file);
		byte[] bytes = o is TextAsset ? ((TextAsset)o).bytes : Encoding.UTF8.GetBytes(o.name);
		return new Answer { type = "application/octet-stream", bytes = bytes, note = file };
	}

	// ---------------------------------------------------------------- the server's file

	static string FilePath { get { return Path.Combine(s_Folder, "servers.txt"); } }

	static void Load()
	{
		s_GiftsGiven.Clear(); s_Subscribers.Clear(); s_BestScores.Clear(); s_PushTokens.Clear(); s_AdRotation.Clear();
		tracked.Clear();
		if (!File.Exists(FilePath)) return;
		foreach (string line in File.ReadAllLines(FilePath))
		{
			string[] f = line.Split('\t');
			if (f[0] == "gift" && f.Length == 3) s_GiftsGiven.Add(f[1] + "\t" + f[2]);
			else if (f[0] == "subscriber" && f.Length == 2) s_Subscribers.Add(f[1]);
			else if (f[0] == "score" && f.Length == 4) s_BestScores[f[1]] = new KeyValuePair<string, int>(f[2], int.Parse(f[3], CultureInfo.InvariantCulture));
			else if (f[0] == "push" && f.Length == 3) s_PushTokens[f[1]] = f[2];
		}
	}

	static void Save()
	{
		List<string> lines = new List<string>();
		lines.AddRange(s_GiftsGiven.Select(g => "gift\t" + g));
		lines.AddRange(s_Subscribers.Select(s => "subscriber\t" + s));
		lines.AddRange(s_BestScores.Select(kv => "score\t" + kv.Key + "\t" + kv.Value.Key + "\t" + kv.Value.Value));
		lines.AddRange(s_PushTokens.Select(kv => "push\t" + kv.Key + "\t" + kv.Value));
		File.WriteAllLines(FilePath, lines);
	}
}
