// Stand-in for UnityEngine textures (Unity is not rebuilt here): sizes and, for Texture2D, pixels kept in memory
// (all clear until set); JPEG encoding is handed on to the BitMiracle.LibJpeg.NET package.
using System;
using System.IO;
using BitMiracle.LibJpeg;

namespace UnityEngine
{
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
		}

		// Nothing is held on a GPU here, so there is nothing to free.
		public void Release()
		{
		}
	}

	public sealed class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
		}

		// A baseline JPEG of the pixels, top row first; quality 1..100 as in Unity (75 by default).
		public byte[] EncodeToJPG(int quality = 75)
		{
			SampleRow[] rows = new SampleRow[height];
			for (int y = 0; y < height; y++)
			{
				byte[] row = new byte[width * 3];
				for (int x = 0; x < width; x++)
				{
					Color32 color = pixels[(height - 1 - y) * width + x];
					row[x * 3] = color.r;
					row[x * 3 + 1] = color.g;
					row[x * 3 + 2] = color.b;
				}
				rows[y] = new SampleRow(row, width, 8, 3);
			}
			using (JpegImage image = new JpegImage(rows, Colorspace.RGB))
			using (MemoryStream stream = new MemoryStream())
			{
				image.WriteJpeg(stream, new CompressionParameters { Quality = quality });
				return stream.ToArray();
			}
		}
	}
}
