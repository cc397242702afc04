// Stand-in for UnityEngine textures (Unity is not rebuilt here): sizes and, for Texture2D, pixels kept in memory.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
		}

		public int depth { get; set; }

		// Nothing is held on a GPU here, so there is nothing to free.
		public void Release()
		{
		}
	}

	public sealed class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			Resize(width, height);
		}

		public TextureFormat format { get; private set; }

		private void Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			pixels[y * width + x] = color;
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels needs one colour per pixel");
			Array.Copy(colors, pixels, pixels.Length);
		}

		// Pixels are used straight from memory, so there is nothing to upload.
		public void Apply()
		{
		}

		// Nothing is drawn here, so the screen reads as opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					SetPixel(destX + x, destY + y, Color.black);
				}
			}
		}

		// A real 8-bit RGBA PNG of the pixels (rows top to bottom, as PNG stores them).
		public byte[] EncodeToPNG()
		{
			using (MemoryStream png = new MemoryStream())
			{
				png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);

				byte[] header = new byte[13];
				WriteBigEndian(header, 0, (uint)width);
				WriteBigEndian(header, 4, (uint)height);
				header[8] = 8; // bit depth
				header[9] = 6; // colour type: RGBA
				WriteChunk(png, "IHDR", header);

				using (MemoryStream raw = new MemoryStream())
				{
					using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
					{
						byte[] row = new byte[1 + width * 4];
						for (int y = height - 1; y >= 0; y--)
						{
							row[0] = 0; // filter: none
							for (int x = 0; x < width; x++)
							{
								Color32 c = pixels[y * width + x];
								row[1 + x * 4] = c.r;
								row[2 + x * 4] = c.g;
								row[3 + x * 4] = c.b;
								row[4 + x * 4] = c.a;
							}
							zlib.Write(row, 0, row.Length);
						}
					}
					WriteChunk(png, "IDAT", raw.ToArray());
				}

				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		// A baseline JPEG of the pixels; quality 1..100 as in Unity (75 by default).
		public byte[] EncodeToJPG(int quality = 75)
		{
			Color32[] colors = new Color32[pixels.Length];
			for (int i = 0; i < pixels.Length; i++) colors[i] = pixels[i];
			return JpegEncoder.Encode(colors, width, height, quality);
		}

		private static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] length = new byte[4];
			WriteBigEndian(length, 0, (uint)data.Length);
			stream.Write(length, 0, 4);

			byte[] typeAndData = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) typeAndData[i] = (byte)type[i];
			Array.Copy(data, 0, typeAndData, 4, data.Length);
			stream.Write(typeAndData, 0, typeAndData.Length);

			byte[] crc = new byte[4];
			WriteBigEndian(crc, 0, Crc32(typeAndData));
			stream.Write(crc, 0, 4);
		}

		private static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return crc ^ 0xFFFFFFFF;
		}
	}
}
