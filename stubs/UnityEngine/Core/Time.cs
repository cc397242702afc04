// Stand-in for UnityEngine (Unity is not rebuilt here): Time, advanced by StandInEngine.RunFrame.
// realtimeSinceStartup advances with the frames too (unscaled), so runs are repeatable.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set
			{
				if (value < 0f)
				{
					Debug.LogError("Time.timeScale is out of range. The value cannot be negative.");
					return;
				}
				scale = value;
			}
		}

		internal static void Advance(float dt)
		{
			if (dt < 0f) dt = 0f;
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * scale;
			time += deltaTime;
		}
	}
}
