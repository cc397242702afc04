using System.Collections.Generic;
using UnityEngine;

public class VibrationManager : MonoBehaviour
{
	List<VibrationJob> vibrationJobs = new List<VibrationJob>();

	public class VibrationJob
	{
		public float time;
	}

	public class LengthyVibrationJob : VibrationJob
	{
		public long ms;
	}

	public class PatternedVibrationJob : VibrationJob
	{
		public long[] pattern;
		public int repeat;
	}

	static AndroidJavaClass unityPlayer;
	static AndroidJavaObject currentActivity;
	static AndroidJavaObject vibrator;
	static bool initialized;
	static bool success;
	static bool quit;
	
	public bool useFallback;

	static VibrationManager instance;

	void Awake()
	{
		instance = this;

		Initialize();

		if(!success && !useFallback)
		{
			quit = true;
			return;
		}
	}

	static void Initialize()
	{
		if(initialized)
		{
			return;
		}

		initialized = true;

		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		if(unityPlayer == null)
		{
			
			return;
		}

		currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		if(currentActivity == null)
		{
			
			return;
		}

		vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");

		if(vibrator == null)
		{
			Debug.Log("Device can't vibrate");
			
			return;
		}

		success = true;
	}

	void Update()
	{
		if(quit)
		{
			return;
		}

		for(int i = 0; i < vibrationJobs.Count; i ++)
		{
			if(vibrationJobs[i].time <= Time.time)
			{
				Vibrate(vibrationJobs[i]);
				vibrationJobs.RemoveAt(i--);
			}
		}
	}

	static void Vibrate(VibrationJob job)
	{
		if(job is LengthyVibrationJob)
		{
			Vibrate((job as LengthyVibrationJob).ms);
			return;
		}

		if(job is PatternedVibrationJob)
		{
			PatternedVibrationJob patternedJob = job as PatternedVibrationJob;
			Vibrate(patternedJob.pattern, patternedJob.repeat);
			return;
		}

		Vibrate();
	}

	public static void Vibrate()
	{
		Initialize();

		if(isAndroid() && success)
		{
			vibrator.Call("vibrate");
		}
		else if(instance == null || instance.useFallback)
		{
			Handheld.Vibrate();
		}
	}

	/// <summary>
	/// Vibrate still has no delay in Unity, so we emulate it;
	/// </summary>
	public static void DelayedVibrate(float delay)
	{
		if(quit)
		{
			return;
		}

		instance.vibrationJobs.Add(new VibrationJob()
		{
			time = Time.time + delay
		});
	}

	/// <summary>
	/// Vibrate still has no delay in Unity, so we emulate it;
	/// </summary>
	public static void DelayedVibrate(float delay, long milliseconds)
	{
		if(quit)
		{
			return;
		}

		instance.vibrationJobs.Add(new LengthyVibrationJob()
		{
			ms = milliseconds,
			time = Time.time + delay
		});
	}

	/// <summary>
	/// Vibrate still has no delay in Unity, so we emulate it;
	/// </summary>
	public static void DelayedVibrate(float delay, long[] pattern, int repeat = 1)
	{
		if(quit)
		{
			return;
		}

		instance.vibrationJobs.Add(new PatternedVibrationJob()
		{
			pattern = pattern,
			repeat = repeat,
			time = Time.time + delay
		});
	}

	public static void Vibrate(long milliseconds)
	{
		Initialize();

		if(isAndroid() && success)
		{
			vibrator.Call("vibrate", milliseconds);
		}
		else if(instance == null || instance.useFallback)
		{
			Handheld.Vibrate();
		}
	}

	public static void Vibrate(long[] pattern, int repeat = 1)
	{
		Initialize();

		if(isAndroid() && success)
		{
			vibrator.Call("vibrate", pattern, repeat);
		}
		else if(instance == null || instance.useFallback)
		{
			Handheld.Vibrate();
		}
	}

	public static bool HasVibrator()
	{
		return isAndroid();
	}

	public static void Cancel()
	{
		Initialize();

		if(isAndroid() && success)
		{
			vibrator.Call("cancel");
		}
	}

	static bool isAndroid()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		return true;
#else
		return false;
#endif
	}
}
