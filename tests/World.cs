using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The one play session of this test process: the example's main scene, built once (the singletons are gathered
/// once per process, as in Unity), and the log it writes.
/// </summary>
public static class World
{
	public static readonly List<string> Log = new List<string>();
	static GameObject root;

	public static GameObject Root
	{
		get
		{
			if (root == null)
			{
				Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
				Application.logMessageReceived += (condition, stackTrace, type) => { lock (Log) Log.Add(type + ": " + condition); };
				// Nothing listens on this port: the licence check takes its failure path.
				root = Program.BuildWorld("http://127.0.0.1:9/");
				Frames(3);
			}
			return root;
		}
	}

	public static void Frames(int count, float deltaTime = Program.FrameTime)
	{
		for (int i = 0; i < count; i++) StandInEngine.RunFrame(deltaTime);
	}

	/// <summary>Runs frames until the condition holds, for at most the given seconds of real time.</summary>
	public static bool FramesUntil(Func<bool> condition, float seconds = 10f)
	{
		var end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.UtcNow > end) return false;
			StandInEngine.RunFrame(Program.FrameTime);
			System.Threading.Thread.Sleep(5);
		}
		return true;
	}

	public static string Console(string line)
	{
		int before;
		lock (Log) before = Log.Count;
		SmartConsole.ExecuteLine(line);
		lock (Log) return string.Join("\n", Log.GetRange(before, Log.Count - before));
	}
}
