// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Cubemap: sizes and settings kept; a Texture2D keeps
// its pixels in memory (LoadImage reads only the size from PNG/JPG headers, EncodeToPNG writes a real PNG).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
	public enum RenderTextureReadWrite { Default = 0 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Bilinear = 1 }

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public float mipMapBias { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] m_Pixels;
		byte[] m_Png;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { m_Width = width; m_Height = height; this.format = format; name = ""; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
		public TextureFormat format { get; private set; }
		static Texture2D s_White;
		public static Texture2D whiteTexture
		{
			get
			{
				if (s_White == null) { s_White = new Texture2D(4, 4) { name = "UnityWhite" }; for (int i = 0; i < 16; i++) s_White.SetPixel(i % 4, i / 4, Color.white); }
				return s_White;
			}
		}
		Color32[] Pixels { get { return m_Pixels ?? (m_Pixels = new Color32[m_Width * m_Height]); } }
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp) { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); }
			else { x = ((x % m_Width) + m_Width) % m_Width; y = ((y % m_Height) + m_Height) % m_Height; }
			return y * m_Width + x;
		}
		public Color GetPixel(int x, int y) { return m_Width * m_Height == 0 ? new Color() : (Color)Pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) { Pixels[y * m_Width + x] = color; m_Png = null; } }
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
			int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy);
			float tx = fx - x, ty = fy - y;
			return Color.Lerp(Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx), Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx), ty);
		}
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
		public void Compress(bool highQuality) { }
		public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = null; m_Png = null; return true; }
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.clear);
		}
		public bool LoadImage(byte[] data)
		{
			int w = 0, h = 0;
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 8 < data.Length;)
				{
					if (data[i] != 0xFF) return false;
					int marker = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3) { h = data[i + 5] << 8 | data[i + 6]; w = data[i + 7] << 8 | data[i + 8]; break; }
					i += 2 + len;
				}
			}
			if (w <= 0 || h <= 0) return false;
			m_Width = w; m_Height = h; m_Pixels = null;
			m_Png = data[0] == 0x89 ? data : null;
			return true;
		}
		public byte[] EncodeToPNG()
		{
			if (m_Png != null) return (byte[])m_Png.Clone();
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = m_Height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < m_Width; x++) { Color32 c = Pixels[y * m_Width + x]; z.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			Be(ihdr, 0, (uint)m_Width); Be(ihdr, 4, (uint)m_Height); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Be(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			Be(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			Be(b, 8 + data.Length, ~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> s_Free = new List<RenderTexture>();
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; this.depth = depth; this.format = format; name = ""; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool useMipMap { get; set; }
		public bool isPowerOfTwo { get; set; }
		public void Release() { }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			RenderTexture rt = s_Free.Find(t => t != null && t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
			if (rt == null) return new RenderTexture(width, height, depthBuffer, format);
			s_Free.Remove(rt);
			return rt;
		}
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) { return GetTemporary(width, height, depthBuffer, format); }
		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !s_Free.Contains(temp)) s_Free.Add(temp); }
	}

	public class Cubemap : Texture
	{
	}
}
