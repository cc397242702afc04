// Stand-in for UnityEngine textures (Unity is not rebuilt here): sizes and, for Texture2D, pixels kept in memory
// (all clear until set).
using System;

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

		// A baseline JPEG of the pixels; quality 1..100 as in Unity (75 by default).
		public byte[] EncodeToJPG(int quality = 75)
		{
			Color32[] colors = new Color32[pixels.Length];
			for (int i = 0; i < pixels.Length; i++) colors[i] = pixels[i];
			return JpegEncoder.Encode(colors, width, height, quality);
		}
	}
}
