// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Cubemap: sizes and settings kept; a Texture2D keeps
// its pixels in memory (LoadImage reads only the size from PNG/JPG headers, EncodeToPNG writes a real PNG).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Texture2D keeps Color32 pixels in an array made on first use and maps out-of-range
	/// coordinates by wrapMode (clamped, or wrapped so x = -1 on a width of 4 reads column 3);
	/// EncodeToPNG writes 8-bit RGBA rows starting from the bottom row.
	/// </summary>
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
	public enum RenderTextureReadWrite { Default = 0 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Bilinear = 1 }

	public class Texture : Object
	{
		internal int sizeX, sizeY;
		public int width { get { return sizeX; } }
		public int height { get { return sizeY; } }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public float mipMapBias { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] colors;
		byte[] pngBytes;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { sizeX = width; sizeY = height; this.format = format; name = ""; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
		public TextureFormat format { get; private set; }
		static Texture2D white;
		public static Texture2D whiteTexture
		{
			get
			{
				if (white == null) { white = new Texture2D(4, 4) { name = "white" }; for (int i = 0; i < 16; i++) white.SetPixel(i % 4, i / 4, Color.white); }
				return white;
			}
		}
		Color32[] Pixels { get { return colors ?? (colors = new Color32[sizeX * sizeY]); } }
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp) { x = Mathf.Clamp(x, 0, sizeX - 1); y = Mathf.Clamp(y, 0, sizeY - 1); }
			else { x = ((x % sizeX) + sizeX) % sizeX; y = ((y % sizeY) + sizeY) % sizeY; }
			return y * sizeX + x;
		}
		public Color GetPixel(int x, int y) { return sizeX * sizeY == 0 ? new Color() : (Color)Pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < sizeX && y < sizeY) { Pixels[y * sizeX + x] = color; pngBytes = null; } }
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * sizeX - 0.5f, fy = v * sizeY - 0.5f;
			int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy);
			float tx = fx - x, ty = fy - y;
			return Color.Lerp(Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx), Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx), ty);
		}
		/// <summary>
		/// Empty here, unlike Unity, where Apply uploads the pixel changes to the GPU; in this
		/// stub, SetPixel changes can be read back at once without it.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
		public void Compress(bool highQuality) { }
		public bool Resize(int width, int height) { sizeX = width; sizeY = height; colors = null; pngBytes = null; return true; }
		/// <summary>
		/// Writes Color.clear over the target area instead of copying pixels from the active render
		/// target as Unity does.
		/// </summary>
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
			sizeX = w; sizeY = h; colors = null;
			// A PNG given here is returned byte for byte by EncodeToPNG until a pixel is set,
			// where Unity would encode the texture's pixels again.
			pngBytes = data[0] == 0x89 ? data : null;
			return true;
		}
		public byte[] EncodeToPNG()
		{
			if (pngBytes != null) return (byte[])pngBytes.Clone();
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = sizeY - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < sizeX; x++) { Color32 c = Pixels[y * sizeX + x]; z.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			Be(ihdr, 0, (uint)sizeX); Be(ihdr, 4, (uint)sizeY); ihdr[8] = 8; ihdr[9] = 6;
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
		static readonly List<RenderTexture> spare = new List<RenderTexture>();
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { sizeX = width; sizeY = height; this.depth = depth; this.format = format; name = ""; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool useMipMap { get; set; }
		public bool isPowerOfTwo { get; set; }
		public void Release() { }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			RenderTexture rt = spare.Find(t => t != null && t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
			if (rt == null) return new RenderTexture(width, height, depthBuffer, format);
			spare.Remove(rt);
			return rt;
		}
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) { return GetTemporary(width, height, depthBuffer, format); }
		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !spare.Contains(temp)) spare.Add(temp); }
	}

	public class Cubemap : Texture
	{
	}
}
