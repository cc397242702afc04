using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs coroutines where a MonoBehaviour can't run them itself (animations previewed outside play
/// mode). Each run gets an id to stop it with; the routines are stepped by the GTRun runner.
/// </summary>
public static class GTEditorCoroutines
{
	private static int nextID = 0;
	private static readonly HashSet<int> running = new HashSet<int>();

	/// <summary>
	/// Whether MonoBehaviour.StartCoroutine can be used, which is while the game plays.
	/// </summary>
	public static bool IsRegularCoroutineAvailable => Application.isPlaying;

	/// <summary>
	/// Starts the routine and returns the id to stop it with.
	/// </summary>
	public static int Run(IEnumerator routine)
	{
		int id = nextID++;
		running.Add(id);
		GTRun.Coroutine(Step(id, routine));
		return id;
	}

	/// <summary>
	/// Stops the routine with the given id before its next step; unknown ids (such as -1) are ignored.
	/// </summary>
	public static void Stop(int id)
	{
		running.Remove(id);
	}

	private static IEnumerator Step(int id, IEnumerator routine)
	{
		while (running.Contains(id) && routine.MoveNext())
		{
			yield return routine.Current;
		}
		running.Remove(id);
	}
}
