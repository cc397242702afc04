// Stand-in for UnityEngine audio (Unity is not rebuilt here): nothing is heard; an AudioSource counts as playing
// until its clip's length has passed (on the unscaled clock), or for ever when looping.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private bool playing;
		private bool paused;
		private float startedAt;
		private float pausedAt;
		private float oneShotEnd = float.NegativeInfinity;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		private static float Now
		{
			get { return Time.realtimeSinceStartup; }
		}

		private float Duration(AudioClip audioClip)
		{
			if (audioClip == null) return 0f;
			float speed = Mathf.Abs(pitch);
			return speed > 0f ? audioClip.length / speed : float.PositiveInfinity;
		}

		public bool isPlaying
		{
			get
			{
				if (Now < oneShotEnd) return true;
				if (!playing || paused || clip == null) return false;
				return loop || Now - startedAt < Duration(clip);
			}
		}

		// Seconds into the clip.
		public float time
		{
			get
			{
				if (clip == null || !playing) return 0f;
				float elapsed = ((paused ? pausedAt : Now) - startedAt) * Mathf.Abs(pitch);
				if (loop && clip.length > 0f) return elapsed % clip.length;
				return Mathf.Min(elapsed, clip.length);
			}
			set
			{
				startedAt = (paused ? pausedAt : Now) - (pitch != 0f ? value / Mathf.Abs(pitch) : 0f);
			}
		}

		public void Play()
		{
			playing = true;
			paused = false;
			startedAt = Now;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			oneShotEnd = float.NegativeInfinity;
		}

		public void Pause()
		{
			if (!playing || paused) return;
			paused = true;
			pausedAt = Now;
		}

		public void UnPause()
		{
			if (!paused) return;
			paused = false;
			startedAt += Now - pausedAt;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			oneShotEnd = Mathf.Max(oneShotEnd, Now + Duration(clip));
		}
	}
}
