using System;
using System.Collections.Generic;
using System.Linq;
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
				root = Program.BuildWorld(StartLicenceServer());
				Frames(3);
			}
			return root;
		}
	}

	/// <summary>Lines the stand-in licence server printed (the requests it answered).</summary>
	public static readonly List<string> LicenceServerLog = new List<string>();

	// The stand-in licence server on a free port of this machine, as the README starts it; ended with the process.
	static string StartLicenceServer([System.Runtime.CompilerServices.CallerFilePath] string file = "")
	{
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string project = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(file)), "stubs", "LicenceServer");
		var server = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("dotnet", $"run --project \"{project}\" -- {port}")
			{ RedirectStandardOutput = true, UseShellExecute = false });
		var listening = new System.Threading.ManualResetEventSlim();
		server.OutputDataReceived += (sender, line) => { lock (LicenceServerLog) LicenceServerLog.Add(line.Data); if (line.Data?.Contains("listening") == true) listening.Set(); };
		server.BeginOutputReadLine();
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.Kill(true);
		Xunit.Assert.True(listening.Wait(TimeSpan.FromMinutes(2)));
		return $"http://127.0.0.1:{port}/";
	}

	public static void Frames(int count, float deltaTime = Program.FrameTime)
	{
		_ = Root;
		for (int i = 0; i < count; i++) StandInEngine.RunFrame(deltaTime);
	}

	/// <summary>
	/// Runs frames until the condition holds, for at most the given seconds of real time, reading on through
	/// any story that is shown meanwhile, as a player would.
	/// </summary>
	public static bool FramesUntil(Func<bool> condition, float seconds = 10f)
	{
		var end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.UtcNow > end) return false;
			if (GTNavigation.I.IsOverlayOpened(GTStory.I.storyOverlayDefinition)) GTStory.I.Next();
			StandInEngine.RunFrame(Program.FrameTime);
			System.Threading.Thread.Sleep(5);
		}
		return true;
	}

	public static T Find<T>() where T : Component => Root.GetComponentInChildren<T>(true);

	public static GTOverlayCanvas Overlay(string name) => Root.GetComponentsInChildren<GTOverlayCanvas>(true).First(c => c.definition.name == name);

	public static GTScreenDefinition BasicUIScreen => Find<ScenarioStarter>().GetComponent<GTScreenCanvas>().definition;

	/// <summary>Escape closes the open popups, top first, as a player would.</summary>
	public static void ClosePopups()
	{
		for (int i = 0; i < 10 && GTPopup.IsPopupActive(); i++) GTCommands.I.GetEscapeCommand().Execute();
	}

	/// <summary>Back on the scenario selector screen (a story shown read to its end), no popup or menu overlay open.</summary>
	public static GTScreenDefinition AtTheMenu()
	{
		// A round a test leaves running (a player leaves only an ended one) is paused, so it tells no story on the menu,
		// where none is shown; a story it triggered last is shown at the end of the next frame and read.
		_ = Root;
		Console("pause");
		Frames(1);
		Xunit.Assert.True(FramesUntil(() => !GTNavigation.I.IsOverlayOpened(GTStory.I.storyOverlayDefinition)));
		ClosePopups();
		var selector = GTNavigation.I.startScreen;
		if (!GTNavigation.I.IsCurrentScreen(selector)) GTNavigation.I.NavigateToScreen(selector, NavigationTriggerCause.FLOW);
		GTNavigation.I.CloseOverlay(ScenarioSelectorUI.I.difficultySelectorOverlay, false);
		Frames(2);
		Xunit.Assert.True(GTNavigation.I.IsCurrentScreen(selector));
		return selector;
	}

	/// <summary>
	/// Starts a round from the menu behind the licence gate (the test opens the gate for this one move): the
	/// collection is loaded, the difficulty chosen, the BasicUI screen starts the round; then, as a player,
	/// closes the investment shop that opens with it and reads the start story until the clock runs (the
	/// tutorial's clock waits for the player's planning).
	/// </summary>
	public static void StartRound(string file = "TestScenario.json", int index = 0, string difficulty = "Makkelijk", Action inTheShop = null)
	{
		AtTheMenu();
		bool loaded = false;
		ScenarioImporter.I.LoadScenarioCollection(file, () => loaded = true);
		Xunit.Assert.True(FramesUntil(() => loaded));
		ScenarioSelectorUI.I.scenarioIndexVariable.Value = index;
		ScenarioSelectorUI.I.licenceActive.Value = true;
		Find<DifficultySelector>().SelectDifficulty(ScenarioImporter.I.ScenarioCollection.scenarios[index].difficulties.Find(d => d.name == difficulty));
		Xunit.Assert.True(FramesUntil(() => GTNavigation.I.IsCurrentScreen(BasicUIScreen)));
		ScenarioSelectorUI.I.licenceActive.Value = false;
		Frames(2);
		ClosePopups();
		inTheShop?.Invoke();
		if (GTNavigation.I.IsOverlayOpened(InvestmentShop.I.shopOverlay)) GTNavigation.I.CloseOverlay(InvestmentShop.I.shopOverlay, false);
		bool tutorial = file == ScenarioSelectorUI.I.tutorialPath;
		Xunit.Assert.True(FramesUntil(() => tutorial ? !GTNavigation.I.IsOverlayOpened(GTStory.I.storyOverlayDefinition) : !GameClock.I.IsPaused));
		Frames(2);
	}

	/// <summary>
	/// Ends the running round day by day, as the console's next-day jump does: a round's forecast follows the game's
	/// events until its round ends, so a longer round left running meets the schedule of the next, shorter one.
	/// </summary>
	public static void EndRound()
	{
		for (int day = 0; day < 40 && !GameSimulation.I.RoundEnded; day++) Console("nextday");
		Xunit.Assert.True(GameSimulation.I.RoundEnded);
	}

	public static string Console(string line)
	{
		int before;
		lock (Log) before = Log.Count;
		SmartConsole.ExecuteLine(line);
		lock (Log) return string.Join("\n", Log.GetRange(before, Log.Count - before));
	}
}
