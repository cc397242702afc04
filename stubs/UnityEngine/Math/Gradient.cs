// Stand-in for UnityEngine (Unity is not rebuilt here): Gradient, colour keys and alpha keys evaluated over 0..1.
using System;

namespace UnityEngine
{
	[Serializable]
	public class Gradient
	{
		// Unity's new gradient: white, fully opaque, all the way.
		[SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		[SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
		[SerializeField] GradientMode m_Mode = GradientMode.Blend;

		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			set
			{
				m_ColorKeys = (GradientColorKey[])(value ?? new GradientColorKey[0]).Clone();
				Array.Sort(m_ColorKeys, (p, q) => p.time.CompareTo(q.time));
			}
		}

		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set
			{
				m_AlphaKeys = (GradientAlphaKey[])(value ?? new GradientAlphaKey[0]).Clone();
				Array.Sort(m_AlphaKeys, (p, q) => p.time.CompareTo(q.time));
			}
		}

		public GradientMode mode { get { return m_Mode; } set { m_Mode = value; } }

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			int n = m_ColorKeys.Length;
			if (n > 0)
			{
				int i = Segment(n, k => m_ColorKeys[k].time, time);
				if (i < 0) c = m_ColorKeys[0].color;
				else if (i >= n - 1) c = m_ColorKeys[n - 1].color;
				else if (m_Mode == GradientMode.Fixed) c = m_ColorKeys[i + 1].color;
				else c = Color.LerpUnclamped(m_ColorKeys[i].color, m_ColorKeys[i + 1].color, Fraction(m_ColorKeys[i].time, m_ColorKeys[i + 1].time, time));
			}

			float alpha = 1f;
			int m = m_AlphaKeys.Length;
			if (m > 0)
			{
				int i = Segment(m, k => m_AlphaKeys[k].time, time);
				if (i < 0) alpha = m_AlphaKeys[0].alpha;
				else if (i >= m - 1) alpha = m_AlphaKeys[m - 1].alpha;
				else if (m_Mode == GradientMode.Fixed) alpha = m_AlphaKeys[i + 1].alpha;
				else alpha = Mathf.LerpUnclamped(m_AlphaKeys[i].alpha, m_AlphaKeys[i + 1].alpha, Fraction(m_AlphaKeys[i].time, m_AlphaKeys[i + 1].time, time));
			}

			c.a = alpha;
			return c;
		}

		// i with key i before time and key i + 1 at or after it; -1 up to the first key, count - 1 from the last.
		// Fixed mode holds key i + 1 over that stretch, Blend goes from key i to key i + 1.
		static int Segment(int count, Func<int, float> timeOf, float time)
		{
			if (time <= timeOf(0)) return -1;
			int i = 0;
			while (i < count - 1 && timeOf(i + 1) < time) i++;
			return i;
		}

		static float Fraction(float t0, float t1, float time)
		{
			return t1 > t0 ? (time - t0) / (t1 - t0) : 1f;
		}
	}
}
