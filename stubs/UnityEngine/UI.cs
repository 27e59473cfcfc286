// Stand-in for Unity UI (Canvas, Text, Image, RawImage, Button) and 2D assets (Sprite, textures,
// TextAsset). Components only hold their values: nothing is laid out or drawn, and textures are
// blank pixels, though EncodeToPNG writes a real PNG and LoadImage reads a PNG's size.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class Sprite : Object { }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
	}

	public class Texture2D : Texture
	{
		byte[] pixels;
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 4];
		}
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		public byte[] EncodeToPNG() { return Png(width, height, pixels); }

		internal static byte[] Png(int w, int h, byte[] rgba)
		{
			MemoryStream raw = new MemoryStream();
			for (int y = 0; y < h; y++)
			{
				raw.WriteByte(0);
				raw.Write(rgba, (h - 1 - y) * w * 4, w * 4);
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			Put(ihdr, 0, (uint)w);
			Put(ihdr, 4, (uint)h);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Put(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			Put(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] c = new byte[4];
			Put(c, 0, ~crc);
			s.Write(c, 0, 4);
		}

		public bool LoadImage(byte[] data)
		{
			// Only the first two signature bytes are checked, and just the IHDR width and height
			// are read into blank pixels; Unity decodes the pixels and also accepts JPG data.
			if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80) return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			pixels = new byte[width * height * 4];
			return true;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			// Sets the alpha of color at once and ignores duration and ignoreTimeScale; Unity
			// tweens the canvas renderer's alpha over duration and leaves color unchanged.
			color = new Color(color.r, color.g, color.b, alpha);
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Button : MonoBehaviour
	{
		public Image image { get { return GetComponent<Image>(); } }
	}
}
