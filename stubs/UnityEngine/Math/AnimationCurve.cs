// Stand-in for UnityEngine (Unity is not rebuilt here): AnimationCurve, keys evaluated as cubic Hermite segments.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] List<Keyframe> m_Curve = new List<Keyframe>();
		[SerializeField] WrapMode m_PreInfinity = WrapMode.ClampForever;
		[SerializeField] WrapMode m_PostInfinity = WrapMode.ClampForever;

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		// Copies: changing a returned key changes nothing until the array is set back.
		public Keyframe[] keys
		{
			get { return m_Curve.ToArray(); }
			set
			{
				m_Curve = new List<Keyframe>(value ?? new Keyframe[0]);
				SortKeys();
			}
		}

		public int length { get { return m_Curve.Count; } }

		public WrapMode preWrapMode { get { return m_PreInfinity; } set { m_PreInfinity = value; } }
		public WrapMode postWrapMode { get { return m_PostInfinity; } set { m_PostInfinity = value; } }

		// Stable by time, so keys that share a time keep their order.
		void SortKeys()
		{
			for (int i = 1; i < m_Curve.Count; i++)
			{
				Keyframe k = m_Curve[i];
				int j = i - 1;
				while (j >= 0 && m_Curve[j].time > k.time)
				{
					m_Curve[j + 1] = m_Curve[j];
					j--;
				}
				m_Curve[j + 1] = k;
			}
		}

		// Index of the new key, or -1 when a key already sits at that time.
		public int AddKey(Keyframe key)
		{
			int index = 0;
			while (index < m_Curve.Count && m_Curve[index].time < key.time) index++;
			if (index < m_Curve.Count && m_Curve[index].time == key.time) return -1;
			m_Curve.Insert(index, key);
			return index;
		}

		public void RemoveKey(int index) { m_Curve.RemoveAt(index); }

		// Makes in and out tangent equal: weight 0 takes the mean of their angles, -1 the in, 1 the out angle.
		public void SmoothTangents(int index, float weight)
		{
			Keyframe k = m_Curve[index];
			float angleIn = (float)Math.Atan(k.inTangent);
			float angleOut = (float)Math.Atan(k.outTangent);
			float f = Mathf.Clamp01(0.5f + 0.5f * weight);
			float tangent = (float)Math.Tan(angleIn + (angleOut - angleIn) * f);
			k.inTangent = tangent;
			k.outTangent = tangent;
			m_Curve[index] = k;
		}

		public float Evaluate(float time)
		{
			int count = m_Curve.Count;
			if (count == 0) return 0f;
			if (count == 1) return m_Curve[0].value;

			Keyframe first = m_Curve[0];
			Keyframe last = m_Curve[count - 1];
			float start = first.time;
			float end = last.time;
			float span = end - start;

			if (time < start) time = Wrap(time, start, end, span, m_PreInfinity);
			else if (time > end) time = Wrap(time, start, end, span, m_PostInfinity);

			if (time <= start) return first.value;
			if (time >= end) return last.value;

			int i = 0;
			while (i < count - 2 && m_Curve[i + 1].time <= time) i++;
			return EvaluateSegment(m_Curve[i], m_Curve[i + 1], time);
		}

		static float Wrap(float time, float start, float end, float span, WrapMode mode)
		{
			if (span <= 0f) return start;
			switch (mode)
			{
				case WrapMode.Loop: return start + Mathf.Repeat(time - start, span);
				case WrapMode.PingPong: return start + Mathf.PingPong(time - start, span);
				default: return Mathf.Clamp(time, start, end);
			}
		}

		static float EvaluateSegment(Keyframe k0, Keyframe k1, float time)
		{
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			// An infinite tangent holds the left key's value up to the next key (a step).
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float m0 = k0.outTangent * dt;
			float m1 = k1.inTangent * dt;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
		}
	}
}
