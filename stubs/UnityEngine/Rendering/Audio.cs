// Stand-in for UnityEngine audio (Unity is not rebuilt here): nothing is heard; an AudioSource counts as playing
// from Play until Stop or until its clip's length has passed on the unscaled clock.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private bool playing;
		private float startedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null) return false;
				return Time.realtimeSinceStartup - startedAt < clip.length / Mathf.Abs(pitch);
			}
		}

		public void Play()
		{
			playing = true;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
