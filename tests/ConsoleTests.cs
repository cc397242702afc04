/*
 * Drives a started round through World.Console, which takes a typed command line and gives back
 * the console's answer as text. Each test starts a round with RoundTests.Start. It then checks
 * both the answer and the game state the command changed: clock, storage, building and emails.
 */
using Xunit;

/// <summary>The game's typed commands, through the console as a player types them.</summary>
public class ConsoleTests
{
	[Fact]
	public void TypedCommandsChangeTheRunningRound()
	{
		RoundTests.Start();
		Assert.Contains("Current scenario index is 0", World.Console("scenario"));

		// Saved so the end can check that unpause leaves the clock as it was found.
		bool wasPaused = GameClock.I.IsPaused;
		Assert.Contains("Pausing", World.Console("pause"));
		Assert.True(GameClock.I.IsPaused);
		Assert.Contains("Setting time scale to 3", World.Console("timescale 3"));
		Assert.Equal(3f, GameClock.I.TimeScale);
		Assert.Contains("Time scale is 3", World.Console("timescale"));

		var date = GameClock.I.Date;
		// nextday moves the date one day on; date, week and day then report the new values.
		World.Console("nextday");
		Assert.Equal(date + 1, GameClock.I.Date);
		Assert.Contains("Date is " + GameClock.I.Date, World.Console("date"));
		Assert.Contains("Week is " + GameClock.I.Date.Week, World.Console("week"));
		Assert.Contains("Day is " + GameClock.I.Date.Day, World.Console("day"));

		var storage = GameState.I.StorageState;
		int before = storage.GetStored(BuildingMaterial.Isolatie);
		Assert.Contains("Added 3 Isolatie to storage", World.Console("addstorage isolatie 3"));
		Assert.Equal(before + 3, storage.GetStored(BuildingMaterial.Isolatie));
		// Without a count, removestorage takes one, bringing the stock from before+3 to before+2.
		World.Console("removestorage isolatie");
		Assert.Equal(before + 2, storage.GetStored(BuildingMaterial.Isolatie));

		World.Console("blockstorage 0");
		// Slot 0 is blocked and unblocked by its index.
		Assert.True(storage.GetSlot(0).isBlocked);
		World.Console("unblockstorage 0");
		Assert.False(storage.GetSlot(0).isBlocked);

		World.Console("addstorage prefabWanden 2");
		// With two prefab walls in storage, construct places one.
		World.Console("construct prefabWanden");
		Assert.Equal(1, GameState.I.BuildingState.PrefabWandenPlaced);

		Email received = null;
		// The listener is removed right after the command so it does not stay on the shared
		// GameEvents.
		GameEvents.EmailAvailable onEmail = e => received = e;
		GameEvents.I.onEmailAvailable += onEmail;
		World.Console("addemail");
		GameEvents.I.onEmailAvailable -= onEmail;
		Assert.Equal("Test email!", received.title);

		Assert.Contains("Unpausing", World.Console("unpause"));
		Assert.Equal(wasPaused, GameClock.I.IsPaused);
	}

	[Fact]
	public void WrongArgumentsAreAnsweredAndChangeNothing()
	{
		RoundTests.Start();
		// Each malformed line is answered with a message naming what is wrong.
		Assert.Contains("Need two parameters", World.Console("addstorage isolatie"));
		Assert.Contains("First parameter should be one of", World.Console("addstorage beton 2"));
		Assert.Contains("Need one parameter: [index]", World.Console("blockstorage"));
		Assert.Contains("Argument not a number or a valid command: x", World.Console("unblockstorage x"));
		Assert.Contains("Parameter should be one of", World.Console("construct beton"));

		int before = GameState.I.StorageState.GetStored(BuildingMaterial.Gevelstenen);
		// A non-numeric count is rejected before anything is added: the answer has no "Added" and
		// the stock is unchanged.
		string answer = World.Console("addstorage gevelstenen veel");
		Assert.Contains("Argument not a number or a valid command: veel", answer);
		Assert.DoesNotContain("Added", answer);
		Assert.Equal(before, GameState.I.StorageState.GetStored(BuildingMaterial.Gevelstenen));
	}
}
