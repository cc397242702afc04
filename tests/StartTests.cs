using UnityEngine;
using Xunit;

public class StartTests
{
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

		Assert.Contains("Date is", World.Console("date"));
		Assert.Contains("Unknown command: nothing", World.Console("nothing"));
	}
}
