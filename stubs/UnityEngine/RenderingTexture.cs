// Stand-in for UnityEngine's textures: Texture, Texture2D (pixels in memory, PNG encode/decode for EncodeToPNG and
// LoadImage), RenderTexture (a pixel buffer that Camera.Render clears to the camera's background colour), TextureFormat.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

	public class Texture : Object
	{
		protected int m_width, m_height;
		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
		internal Color32[] pixels;
		internal void Alloc(int w, int h) { m_width = w; m_height = h; pixels = new Color32[w * h]; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		/// <summary>
		/// The mipmap argument is ignored and only one level of pixels is kept, where Unity builds
		/// a mip chain when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			Alloc(width, height);
			Color32 grey = new Color32(205, 205, 205, 255);
			for (int i = 0; i < pixels.Length; i++) pixels[i] = grey;
		}

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		/// <summary>
		/// An array of another length is copied only up to the shorter of the two lengths, with no
		/// error; Unity reports an error when the array is smaller than the texture.
		/// </summary>
		public void SetPixels32(Color32[] c) { Array.Copy(c, pixels, Math.Min(c.Length, pixels.Length)); }

		// copies from RenderTexture.active (or the screen, which is never drawn: black)
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
				{
					int sx = (int)source.x + i, sy = (int)source.y + j, dx = destX + i, dy = destY + j;
					if (dx < 0 || dy < 0 || dx >= m_width || dy >= m_height) continue;
					Color32 c = new Color32(0, 0, 0, 255);
					if (rt != null && sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height) c = rt.Pixels()[sy * rt.width + sx];
					pixels[dy * m_width + dx] = c;
				}
		}

		public byte[] EncodeToPNG() { return Png.Encode(pixels, m_width, m_height, format != TextureFormat.RGB24); }

		// PNG is decoded; other data (JPEG) gives a blank image of the size in its header
		public bool LoadImage(byte[] data)
		{
			int w, h;
			Color32[] px = Png.Decode(data, out w, out h);
			if (px != null) { m_width = w; m_height = h; pixels = px; return true; }
			// The JPEG's pixels stay zero (transparent black), where Unity decodes them.
			if (Png.JpegSize(data, out w, out h)) { Alloc(w, h); return true; }
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		/// <summary>
		/// The depth argument is ignored, while in Unity it sets the bits of the depth buffer.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; }
		internal Color32[] Pixels()
		{
			if (pixels == null || pixels.Length != m_width * m_height) pixels = new Color32[m_width * m_height];
			return pixels;
		}
		internal void Fill(Color c) { Color32[] p = Pixels(); Color32 c32 = c; for (int i = 0; i < p.Length; i++) p[i] = c32; }
	}

	static class Png
	{
		static uint[] crcTable;
		static uint Crc(byte[] buf, int off, int len, uint c = 0xffffffff)
		{
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++) { uint k = n; for (int i = 0; i < 8; i++) k = (k & 1) != 0 ? 0xedb88320 ^ (k >> 1) : k >> 1; crcTable[n] = k; }
			}
			for (int i = 0; i < len; i++) c = crcTable[(c ^ buf[off + i]) & 0xff] ^ (c >> 8);
			return c;
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			WriteBE(s, data.Length);
			byte[] all = new byte[4 + data.Length];
			Array.Copy(t, all, 4); Array.Copy(data, 0, all, 4, data.Length);
			s.Write(all, 0, all.Length);
			WriteBE(s, (int)(Crc(all, 0, all.Length) ^ 0xffffffff));
		}
		static void WriteBE(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static int ReadBE(byte[] b, int o) { return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]; }

		// Unity's rows go bottom-up, PNG's top-down
		public static byte[] Encode(Color32[] px, int w, int h, bool alpha)
		{
			int bpp = alpha ? 4 : 3;
			byte[] raw = new byte[h * (1 + w * bpp)];
			int o = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				raw[o++] = 0;
				for (int x = 0; x < w; x++)
				{
					Color32 c = px[y * w + x];
					raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b;
					if (alpha) raw[o++] = c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			MemoryStream s = new MemoryStream();
			s.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			MemoryStream ih = new MemoryStream();
			WriteBE(ih, w); WriteBE(ih, h);
			ih.Write(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }, 0, 5);
			Chunk(s, "IHDR", ih.ToArray());
			Chunk(s, "IDAT", z.ToArray());
			Chunk(s, "IEND", new byte[0]);
			return s.ToArray();
		}

		// 8-bit non-interlaced grey, grey+alpha, RGB, RGBA and palette images
		public static Color32[] Decode(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 33 || d[0] != 137 || d[1] != 80 || d[2] != 78 || d[3] != 71) return null;
			int depth = 0, ctype = 0, interlace = 0;
			byte[] pal = null, trns = null;
			MemoryStream idat = new MemoryStream();
			for (int p = 8; p + 8 <= d.Length;)
			{
				int len = ReadBE(d, p);
				string type = System.Text.Encoding.ASCII.GetString(d, p + 4, 4);
				int data = p + 8;
				if (type == "IHDR") { w = ReadBE(d, data); h = ReadBE(d, data + 4); depth = d[data + 8]; ctype = d[data + 9]; interlace = d[data + 12]; }
				else if (type == "PLTE") { pal = new byte[len]; Array.Copy(d, data, pal, 0, len); }
				else if (type == "tRNS") { trns = new byte[len]; Array.Copy(d, data, trns, 0, len); }
				else if (type == "IDAT") idat.Write(d, data, len);
				else if (type == "IEND") break;
				p = data + len + 4;
			}
			if (depth != 8 || interlace != 0) return null;
			int ch = ctype == 0 ? 1 : ctype == 2 ? 3 : ctype == 3 ? 1 : ctype == 4 ? 2 : 4;
			int stride = w * ch;
			byte[] raw = new byte[h * (stride + 1)];
			idat.Position = 0;
			using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
			{
				int got = 0, n;
				while (got < raw.Length && (n = zs.Read(raw, got, raw.Length - got)) > 0) got += n;
			}
			byte[] cur = new byte[stride], prev = new byte[stride];
			Color32[] px = new Color32[w * h];
			for (int y = 0; y < h; y++)
			{
				int f = raw[y * (stride + 1)];
				Array.Copy(raw, y * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0, v = cur[i];
					switch (f)
					{
						case 1: v += a; break;
						case 2: v += b; break;
						case 3: v += (a + b) / 2; break;
						case 4: { int pp = a + b - c, pa = Math.Abs(pp - a), pb = Math.Abs(pp - b), pc = Math.Abs(pp - c); v += pa <= pb && pa <= pc ? a : pb <= pc ? b : c; break; }
					}
					cur[i] = (byte)v;
				}
				for (int x = 0; x < w; x++)
				{
					int o = x * ch;
					Color32 col;
					switch (ctype)
					{
						case 0: col = new Color32(cur[o], cur[o], cur[o], 255); break;
						case 4: col = new Color32(cur[o], cur[o], cur[o], cur[o + 1]); break;
						case 2: col = new Color32(cur[o], cur[o + 1], cur[o + 2], 255); break;
						case 3:
							int k = cur[o];
							col = pal != null && k * 3 + 2 < pal.Length ? new Color32(pal[k * 3], pal[k * 3 + 1], pal[k * 3 + 2], trns != null && k < trns.Length ? trns[k] : (byte)255) : new Color32(0, 0, 0, 255);
							break;
						default: col = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]); break;
					}
					px[(h - 1 - y) * w + x] = col;
				}
				byte[] t = prev; prev = cur; cur = t;
			}
			return px;
		}

		public static bool JpegSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			for (int p = 2; p + 9 < d.Length;)
			{
				if (d[p] != 0xFF) return false;
				int m = d[p + 1], len = (d[p + 2] << 8) | d[p + 3];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = (d[p + 5] << 8) | d[p + 6]; w = (d[p + 7] << 8) | d[p + 8];
					return w > 0 && h > 0;
				}
				p += 2 + len;
			}
			return false;
		}
	}
}
