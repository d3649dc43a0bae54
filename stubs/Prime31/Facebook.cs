// Stand-in for the Prime31 Facebook plugin for Android (FacebookAndroid, FacebookManager, Facebook, HTTPVerb,
// FacebookSessionDefaultAudience, Utils): a plain local sign-in. Login and permission requests succeed locally
// for a local user (id "me"); posted scores, the session and posted photos are kept in a small text file in
// Application.persistentDataPath, so they survive restarts. Friends' scores come from the same kept list: a test
// adds them with Facebook.AddFriendScore, a user writes their lines into the file (see the README). Answers arrive on
// the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public enum HTTPVerb { GET }

	public enum FacebookSessionDefaultAudience { Everyone }

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<string> reauthorizationFailedEvent;
		public static event Action<object> graphRequestCompletedEvent;

		internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
		internal static void ReauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
		internal static void ReauthorizationFailed(string e) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(e); }
		internal static void GraphRequestCompleted(object o) { if (graphRequestCompletedEvent != null) graphRequestCompletedEvent(o); }
	}

	// The kept state: session flag, granted permissions, scores, posted photos and posts.
	internal class FacebookStore
	{
		public const string LocalUserId = "me";
		public const string LocalUserName = "Me";

		public bool session;
		public List<string> permissions = new List<string>();
		public List<string[]> scores = new List<string[]>();   // id, name, score
		public List<string[]> photos = new List<string[]>();   // id, file path, caption
		public int posts;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "facebook_local.txt"); } }

		static string Clean(string s) { return (s ?? "").Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' '); }

		public static FacebookStore Load()
		{
			FacebookStore st = new FacebookStore();
			if (!File.Exists(FilePath)) return st;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] f = line.Split('\t');
				switch (f[0])
				{
					case "session": st.session = f.Length > 1 && f[1] == "1"; break;
					case "perm": if (f.Length > 1) st.permissions.Add(f[1]); break;
					case "score": if (f.Length > 3) st.scores.Add(new[] { f[1], f[2], f[3] }); break;
					case "photo": if (f.Length > 3) st.photos.Add(new[] { f[1], f[2], f[3] }); break;
					case "posts": if (f.Length > 1) int.TryParse(f[1], out st.posts); break;
				}
			}
			return st;
		}

		public void Save()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("session\t").Append(session ? "1" : "0").Append('\n');
			foreach (string p in permissions) sb.Append("perm\t").Append(Clean(p)).Append('\n');
			foreach (string[] s in scores) sb.Append("score\t").Append(Clean(s[0])).Append('\t').Append(Clean(s[1])).Append('\t').Append(s[2]).Append('\n');
			foreach (string[] p in photos) sb.Append("photo\t").Append(p[0]).Append('\t').Append(Clean(p[1])).Append('\t').Append(Clean(p[2])).Append('\n');
			sb.Append("posts\t").Append(posts).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, sb.ToString());
		}

		public void Grant(string[] perms)
		{
			foreach (string p in perms) if (!permissions.Contains(p)) permissions.Add(p);
		}

		public void SetScore(string id, string name, int score)
		{
			string[] s = scores.Find(x => x[0] == id);
			if (s == null) scores.Add(new[] { id, name, score.ToString() });
			else { if (name != null) s[1] = name; s[2] = score.ToString(); }
		}
	}

	public static class FacebookAndroid
	{
		public static void init()
		{
			FacebookStore.Load();
		}

		public static bool isSessionValid()
		{
			return FacebookStore.Load().session;
		}

		/// <summary>
		/// Unlike the real plugin, which shows Facebook's login and can fail, this stub opens a
		/// session on the next frame and grants every requested permission; loginFailedEvent is
		/// never raised here.
		/// </summary>
		public static void loginWithReadPermissions(string[] permissions)
		{
			NextFrame.Run(delegate {
				FacebookStore st = FacebookStore.Load();
				st.session = true;
				st.Grant(permissions);
				st.Save();
				Debug.Log("[Facebook] logged in as " + FacebookStore.LocalUserName);
				FacebookManager.SessionOpened();
			});
		}

		static void Reauthorize(string[] permissions)
		{
			NextFrame.Run(delegate {
				FacebookStore st = FacebookStore.Load();
				if (!st.session)
				{
					FacebookManager.ReauthorizationFailed("Session is closed");
					return;
				}
				st.Grant(permissions);
				st.Save();
				FacebookManager.ReauthorizationSucceeded();
			});
		}

		public static void reauthorizeWithReadPermissions(string[] permissions)
		{
			Reauthorize(permissions);
		}

		/// <summary>
		/// defaultAudience is ignored here, unlike the real plugin, which passes it to Facebook as
		/// the audience of what the app publishes.
		/// </summary>
		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			Reauthorize(permissions);
		}

		public static List<object> getSessionPermissions()
		{
			FacebookStore st = FacebookStore.Load();
			return st.session ? st.permissions.Cast<object>().ToList() : new List<object>();
		}

		public static void logout()
		{
			FacebookStore st = FacebookStore.Load();
			st.session = false;
			st.permissions.Clear();
			st.Save();
		}
	}

	public class Facebook
	{
		static Facebook _instance;
		public static Facebook instance { get { if (_instance == null) _instance = new Facebook(); return _instance; } }

		public string appAccessToken;

		// Host/test: adds (or updates) a friend's score in the kept list.
		public static void AddFriendScore(string id, string name, int score)
		{
			FacebookStore st = FacebookStore.Load();
			st.SetScore(id, name, score);
			st.Save();
		}

		/// <summary>
		/// appSecret is ignored and no request is made, unlike the real plugin, which asks Facebook
		/// for the app access token.
		/// </summary>
		public void getAppAccessToken(string appId, string appSecret, Action<string> completionHandler)
		{
			NextFrame.Run(delegate {
				appAccessToken = appId + "|local";
				if (completionHandler != null) completionHandler(appAccessToken);
			});
		}

		static void Answer(Action<string, object> handler, string error, object result)
		{
			NextFrame.Run(delegate {
				if (error == null) FacebookManager.GraphRequestCompleted(result);
				if (handler != null) handler(error, result);
			});
		}

		/// <summary>
		/// Only "me", paths ending in "/scores" and photo ids kept by postImage get an answer, and
		/// it comes from the local file; the real plugin sends any path to the Graph API.
		/// </summary>
		public void graphRequest(string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler)
		{
			FacebookStore st = FacebookStore.Load();
			if (!st.session) { Answer(completionHandler, "An active access token must be used", null); return; }

			string path = graphPath, fields = "";
			int q = graphPath.IndexOf('?');
			if (q >= 0)
			{
				path = graphPath.Substring(0, q);
				foreach (string kv in graphPath.Substring(q + 1).Split('&'))
					if (kv.StartsWith("fields=")) fields = kv.Substring(7);
			}
			List<string> wanted = fields.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

			if (path == "me" || path == FacebookStore.LocalUserId)
			{
				Hashtable me = new Hashtable();
				me["id"] = FacebookStore.LocalUserId;
				me["name"] = FacebookStore.LocalUserName;
				Answer(completionHandler, null, me);
			}
			else if (path.EndsWith("/scores"))
			{
				List<object> data = new List<object>();
				foreach (string[] s in st.scores.OrderByDescending(x => int.Parse(x[2])))
				{
					Hashtable user = new Hashtable();
					user["id"] = s[0];
					user["name"] = s[1];
					// Every user gets a silhouette picture with no URL, unlike Facebook's answer,
					// which carries the picture's URL.
					if (wanted.Count == 0 || wanted.Contains("user.picture"))
					{
						Hashtable pictureData = new Hashtable();
						pictureData["is_silhouette"] = true;
						Hashtable picture = new Hashtable();
						picture["data"] = pictureData;
						user["picture"] = picture;
					}
					Hashtable entry = new Hashtable();
					entry["user"] = user;
					entry["score"] = int.Parse(s[2]);
					data.Add(entry);
				}
				Hashtable result = new Hashtable();
				result["data"] = data;
				Answer(completionHandler, null, result);
			}
			else
			{
				string[] photo = st.photos.Find(p => p[0] == path);
				if (photo == null) { Answer(completionHandler, "Unsupported get request: " + path, null); return; }
				string url = "file://" + photo[1];
				Hashtable result = new Hashtable();
				result["id"] = photo[0];
				foreach (string f in new[] { "picture", "source", "link" })
					if (wanted.Count == 0 || wanted.Contains(f)) result[f] = url;
				Answer(completionHandler, null, result);
			}
		}

		static bool CanPublish(FacebookStore st)
		{
			return st.session && st.permissions.Contains("publish_actions");
		}

		public void postScore(string userId, int score, Action<bool> completionHandler)
		{
			FacebookStore st = FacebookStore.Load();
			bool ok = CanPublish(st);
			if (ok)
			{
				st.SetScore(userId, userId == FacebookStore.LocalUserId ? FacebookStore.LocalUserName : null, score);
				st.Save();
				Debug.Log("[Facebook] score " + score + " posted for " + userId);
			}
			NextFrame.Run(delegate { if (completionHandler != null) completionHandler(ok); });
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			FacebookStore st = FacebookStore.Load();
			if (!CanPublish(st)) { NextFrame.Run(delegate { completionHandler("Requires extended permission: publish_actions", null); }); return; }
			string id = "photo_" + (st.photos.Count + 1);
			string file = Path.Combine(Application.persistentDataPath, "facebook_" + id + ".png");
			File.WriteAllBytes(file, image);
			st.photos.Add(new[] { id, file, message ?? "" });
			st.Save();
			Debug.Log("[Facebook] photo posted: " + id + " \"" + message + "\"");
			Hashtable result = new Hashtable();
			result["id"] = id;
			NextFrame.Run(delegate { completionHandler(null, result); });
		}

		/// <summary>
		/// Nothing is published: a counter grows and the message is printed, unlike the real
		/// plugin, which posts to the user's feed.
		/// </summary>
		public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
		{
			FacebookStore st = FacebookStore.Load();
			if (!CanPublish(st)) { NextFrame.Run(delegate { completionHandler("Requires extended permission: publish_actions", null); }); return; }
			st.posts++;
			st.Save();
			string id = "post_" + st.posts;
			Debug.Log("[Facebook] message posted: " + id + " \"" + message + "\" link " + link + " (" + linkName + ") image " + linkToImage + " caption \"" + caption + "\"");
			Hashtable result = new Hashtable();
			result["id"] = id;
			NextFrame.Run(delegate { completionHandler(null, result); });
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			Debug.Log(sb.ToString());
		}

		static void Write(StringBuilder sb, object obj)
		{
			if (obj == null) sb.Append("null");
			else if (obj is string) sb.Append('"').Append((string)obj).Append('"');
			else if (obj is IDictionary)
			{
				IDictionary d = (IDictionary)obj;
				WriteAll(sb, '{', d.Keys, k => { sb.Append(k).Append(": "); Write(sb, d[k]); }, '}');
			}
			else if (obj is IList) WriteAll(sb, '[', (IList)obj, o => Write(sb, o), ']');
			else sb.Append(obj);
		}

		static void WriteAll(StringBuilder sb, char open, IEnumerable items, Action<object> write, char close)
		{
			sb.Append(open);
			bool first = true;
			foreach (object o in items)
			{
				if (!first) sb.Append(", ");
				first = false;
				write(o);
			}
			sb.Append(close);
		}
	}
}
