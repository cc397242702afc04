/*
 * Drives a repeating 0-to-1 phase for subclasses. While playing, Update advances time by deltaTime
 * times speed and passes the fraction past playIndex to OnUpdate. At each whole number it either
 * starts a new cycle with OnStart or ends with FullStop and then OnEnd.
 */
using UnityEngine;
using NaughtyAttributes;

public abstract class BaseLooper : MonoBehaviour 
{
	public bool onEnable;
	public bool loop;

	[Header("Loop Settings")]
	public float speed = 1;

	[Buttons("Play", "Play", "Request Stop", "Stop", "Full Stop", "FullStop")]
	public Nothing debugLooping;

	private bool playing;
	private bool stopRequested;

	private float time;
	private int playIndex;
	public abstract void OnUpdate(float time);
	public abstract void OnStart();
	public abstract void OnEnd();

	void OnEnable()
	{
		if(onEnable)
		{
			Play();
		}
	}

	public bool IsPlaying()
	{
		return playing;
	}

	public bool IsStopping()
	{
		return this.stopRequested;
	}


	public void Play(bool loop, bool restartIfPlaying = false)
	{
		stopRequested = false;
		
		this.loop = loop;
		if(!restartIfPlaying && playing)
		{
			return;
		}

		playing = true;
		playIndex = GTPrimitiveExtenstion.FloorInt(time);
		time = playIndex;

		OnStart();
		OnUpdate(time);
	}

	public void Play()
	{
		Play(loop);
	}

	/// <summary>
	/// This only requests a stop: Update acts on it at the next cycle boundary, while FullStop acts
	/// at once.
	/// </summary>
	public void Stop()
	{
		stopRequested = true;
	}

	public void FullStop()
	{
		stopRequested = false;

		playing = false;
		playIndex = GTPrimitiveExtenstion.FloorInt(time);
		time = playIndex;

		OnUpdate(0);
	}


	void Update()
	{
		if(playing)
		{
			if(time >= playIndex && time < playIndex + 1)
			{
				time += Time.deltaTime * speed;
				OnUpdate(time - playIndex);
			}
		}
		// Example: speed 2, time 0.95 and deltaTime 0.05 give time 1.05 and phase 1.05; when
		// looping, OnStart runs and playIndex becomes 1.
		if (time >= playIndex + 1)
		{
			if(!loop || stopRequested)
			{
				FullStop();
				OnEnd();
			}
			else
			{
				OnStart();
			}
			playIndex = GTPrimitiveExtenstion.FloorInt(time);
		}
	}
}
