/*
 * Checks that building the main scene registers its singletons, leaves the licence inactive,
 * begins a singleton made afterwards, and answers console commands.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// A singleton made during the test; begun records that its begin hook ran.
	/// </summary>
	public class LateSingleton : GTSingletonBehaviour<LateSingleton>
	{
		public bool begun;
		protected override void OnSingletonInitialize() { }
		protected override void OnSingletonBegin() => begun = true;
	}

	[Fact]
	public void TheMainSceneStartsItsSingletonsAndTheConsole()
	{
		var root = World.Root;
		World.Frames(2);

		Assert.Same(root.GetComponentInChildren<GameClock>(), GameClock.I);
		Assert.Same(root.GetComponentInChildren<LicenceManager>(), LicenceManager.I);
		Assert.NotNull(LicenceManager.I.licence);
		Assert.False(LicenceManager.I.licence.IsValid());
		Assert.False(ScenarioSelectorUI.I.licenceActive.Value);
		// A singleton made after the scene's singletons were gathered begins too
		var late = new GameObject("Late singleton").AddComponent<LateSingleton>();
		Assert.True(late.begun);
		Object.Destroy(late.gameObject);

		// Console returns the log lines the command wrote, and an unknown command is logged back
		// by name.
		Assert.Contains("Date is", World.Console("date"));
		Assert.Contains("Unknown command: nothing", World.Console("nothing"));
	}
}
