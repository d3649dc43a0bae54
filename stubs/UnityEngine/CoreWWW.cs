// Stand-in for UnityEngine.WWW, AssetBundle, Resources and TextAsset: file:// URLs read from disk, http(s):// URLs
// fetched with a real HTTP request in the background; a downloaded asset bundle's mainAsset is the object that the
// host serves under the URL's file name (AssetBundle.Serve), which the asset-bundle server stand-in sends;
// Resources.Load reads AppContext.BaseDirectory/Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient s_Http = new HttpClient();
		readonly Task<byte[]> m_Task;
		string m_Error;
		readonly string m_Url;

		public WWW(string url)
		{
			m_Url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				byte[] data = null;
				try { data = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7))); }
				catch (Exception e) { m_Error = "Couldn't open file " + url.Substring(7) + " (" + e.GetType().Name + ")"; }
				m_Task = Task.FromResult(data ?? new byte[0]);
			}
			else m_Task = Fetch(url);
		}

		async Task<byte[]> Fetch(string url)
		{
			try
			{
				HttpResponseMessage r = await s_Http.GetAsync(url).ConfigureAwait(false);
				byte[] body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				return body;
			}
			catch (Exception e)
			{
				m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
				return new byte[0];
			}
		}
		static string FileName(string url)
		{
			string path = url;
			int q = path.IndexOfAny(new[] { '?', '#' });
			if (q >= 0) path = path.Substring(0, q);
			return path.Substring(path.LastIndexOf('/') + 1);
		}
		byte[] Result()
		{
			if (!m_Task.IsCompleted) throw new UnityException("WWW is not ready downloading yet");
			return m_Task.Result;
		}

		// Frames run faster than real time: a request is given up to 10 s of real time to answer, so runs repeat.
		public bool isDone { get { if (!m_Task.IsCompleted) m_Task.Wait(TimeSpan.FromSeconds(10)); return m_Task.IsCompleted; } }
		public ThreadPriority threadPriority { get; set; }
		// null while the download runs, as in Unity (only the content getters throw before it is done)
		public string error { get { return m_Task.IsCompleted ? m_Error : null; } }
		public string text { get { return Encoding.UTF8.GetString(Result()); } }
		public Texture2D texture
		{
			get { Texture2D t = new Texture2D(2, 2); t.LoadImage(Result()); return t; }
		}
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(Result()); }
		public AssetBundle assetBundle
		{
			get { Result(); Object served = AssetBundle.Served(FileName(m_Url)); return m_Error == null && served != null ? new AssetBundle { mainAsset = served } : null; }
		}
		// nothing is held beyond this object here
		public void Dispose() { }
	}

	public class UnityException : Exception { public UnityException(string message) : base(message) { } }

	public sealed class AssetBundle : Object
	{
		static Dictionary<string, Object> s_Served = new Dictionary<string, Object>();
		public Object mainAsset { get; internal set; }
		// the bundle holds no data of its own here: the objects instantiated from it stay, as with Unload(false)
		public void Unload(bool unloadAllLoadedObjects) { }
		public static void Serve(string fileName, Object mainAsset) { s_Served[fileName] = mainAsset; }
		internal static Object Served(string fileName) { Object o; return s_Served.TryGetValue(fileName, out o) ? o : null; }
		internal static void Reset() { s_Served.Clear(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset(string name, string text) { this.name = name; m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
	}

	public static class Resources
	{
		static readonly string[] s_TextExt = { ".txt", ".xml", ".json", ".csv", ".bytes" };

		public static Object Load(string path)
		{
			string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			foreach (string ext in s_TextExt)
				if (File.Exists(baseName + ext)) return new TextAsset(name, File.ReadAllBytes(baseName + ext));
			if (File.Exists(baseName + ".png"))
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(File.ReadAllBytes(baseName + ".png"));
				t.name = name;
				return t;
			}
			return null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Done = true }; }
	}
}
