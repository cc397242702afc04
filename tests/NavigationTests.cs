using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GameToolkit.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu of the main scene (Program.BuildWorld), and a screen only reachable with an active licence, made by
/// the test before the world is built: GTNavigation gathers canvases, definitions and variables once, when the
/// scene starts.
/// </summary>
static class Menu
{
	public static GTScreenDefinition GatedScreen;
	public static GTNavigationBoolCondition LicenceCondition;
	static GameObject gated;
	static bool joined;

	public static ScenarioStarter Starter => Resources.FindObjectsOfTypeAll<ScenarioStarter>()[0];
	public static GTScreenDefinition BasicUIScreen => Starter.GetComponent<GTScreenCanvas>().definition;
	public static GTOverlayDefinition DifficultyOverlay => ScenarioSelectorUI.I.difficultySelectorOverlay;
	public static DifficultySelector Difficulty => Resources.FindObjectsOfTypeAll<DifficultySelector>()[0];
	public static RoundStatsUI Stats => RoundStatsUI.I;
	public static GTOverlayDefinition RoundStatsOverlay => Stats.GetComponent<GTOverlayCanvas>().definition;

	[ModuleInitializer]
	internal static void Build()
	{
		gated = new GameObject("Gated Screen", typeof(RectTransform));
		gated.SetActive(false);
		GatedScreen = ScriptableObject.CreateInstance<GTScreenDefinition>();
		gated.AddComponent<Canvas>();
		gated.AddComponent<GTScreenCanvas>().definition = GatedScreen;
		LicenceCondition = ScriptableObject.CreateInstance<GTNavigationBoolCondition>();
		GatedScreen.screenConditions.Add(LicenceCondition);
	}

	public static void Join()
	{
		_ = World.Root;
		if (joined) return;
		joined = true;
		LicenceCondition.variable1 = ScenarioSelectorUI.I.licenceActive;
		GatedScreen.incomingScreens.Add(GTNavigation.I.startScreen);
		gated.SetActive(true);
	}
}

public class NavigationTests
{
	static GTCommandDefinition Escape => GTCommands.I.GetEscapeCommand();

	/// <summary>Back on the scenario selector screen, no popup or menu overlay open.</summary>
	static GTScreenDefinition AtTheMenu()
	{
		Menu.Join();
		for (int i = 0; i < 10 && GTPopup.IsPopupActive(); i++) Escape.Execute();
		var selector = GTNavigation.I.startScreen;
		if (!GTNavigation.I.IsCurrentScreen(selector)) GTNavigation.I.NavigateToScreen(selector, NavigationTriggerCause.FLOW);
		GTNavigation.I.CloseOverlay(Menu.DifficultyOverlay, false);
		World.Frames(2);
		Assert.True(GTNavigation.I.IsCurrentScreen(selector));
		return selector;
	}

	[Fact]
	public void FromTheSelectorThroughTheChosenDifficultyARoundRunsEndsShowsItsStatsAndReturnsToTheMenu()
	{
		var selector = AtTheMenu();

		ScenarioSelectorUI.I.StartTestScenario(0);
		Assert.True(World.FramesUntil(() => GTNavigation.I.IsOverlayOpened(Menu.DifficultyOverlay)));
		var buttons = Menu.Difficulty.buttonParent.GetComponentsInChildren<DifficultyButton>();
		Assert.Equal(new[] { "Makkelijk", "Moeilijk" }, System.Array.ConvertAll(buttons, b => b.buttonText.text));

		buttons[1].button.onClick.Invoke();
		Assert.True(World.FramesUntil(() => GTNavigation.I.IsCurrentScreen(Menu.BasicUIScreen)));
		World.Frames(2);
		Assert.False(GTNavigation.I.IsOverlayOpened(Menu.DifficultyOverlay));
		Assert.Equal("Testproject", GameState.I.Scenario.name);
		Assert.Equal("Moeilijk", GameState.I.Difficulty.name);
		Assert.False(GameSimulation.I.RoundEnded);

		World.Console("timescale 20");
		Assert.True(World.FramesUntil(() => GameSimulation.I.RoundEnded, 30f));
		World.Frames(2);
		Assert.True(GTNavigation.I.IsOverlayOpened(Menu.RoundStatsOverlay));
		Assert.Same(Menu.Stats.notFinished, Menu.Stats.resultText.LocalizedAsset);

		Menu.Stats.BackToMenu();
		World.Frames(2);
		Assert.True(GTNavigation.I.IsCurrentScreen(selector));
		Assert.False(GTNavigation.I.IsOverlayOpened(Menu.RoundStatsOverlay));
	}

	[Fact]
	public void TheTutorialWithOneDifficultyStartsWithItTheNextFrame()
	{
		AtTheMenu();

		ScenarioSelectorUI.I.StartTutorial();
		Assert.True(World.FramesUntil(() => GTNavigation.I.IsCurrentScreen(Menu.BasicUIScreen)));
		World.Frames(2);
		Assert.Equal("Oefenproject", GameState.I.Scenario.name);
		Assert.Equal("Uitleg", GameState.I.Difficulty.name);
		Assert.Empty(Menu.Difficulty.buttonParent.GetComponentsInChildren<DifficultyButton>());
		AtTheMenu();
	}

	[Fact]
	public void AFalseConditionAnUnlistedSourceOrAnOpenPopupBlocksTheMove()
	{
		var selector = AtTheMenu();
		bool? possible = null;
		var triggerObject = new GameObject("Trigger");
		triggerObject.SetActive(false);
		var trigger = triggerObject.AddComponent<GTNavigationEventTrigger>();
		trigger.toScreen = Menu.GatedScreen;
		trigger.onPossible.AddListener(() => possible = true);
		trigger.onNotPossible.AddListener(() => possible = false);
		triggerObject.SetActive(true);

		Assert.False(ScenarioSelectorUI.I.licenceActive.Value);
		Assert.False(possible);
		Assert.Equal(NavigationCheckValue.BLOCKED, GTNavigation.I.NavigateToScreen(Menu.GatedScreen, NavigationTriggerCause.BUTTON_PRESS));
		Assert.True(GTNavigation.I.IsCurrentScreen(selector));

		// Not listed as a source of the selector
		Assert.Equal(NavigationCheckValue.BLOCKED, GTNavigation.I.NavigateToScreen(selector, NavigationTriggerCause.FLOW));

		var popup = GTPopup.ShowNotificationPopup((GTFormattedLocalizedText)"Wait");
		Assert.Equal(NavigationCheckValue.BLOCKED, GTNavigation.I.NavigateToScreen(Menu.BasicUIScreen, NavigationTriggerCause.BUTTON_PRESS));
		popup.PressCloseButton();
		Object.Destroy(triggerObject);
		World.Frames(1);
		Assert.True(GTNavigation.I.IsCurrentScreen(selector));
	}

	[Fact]
	public void EscapeClosesTheTopPopupThenTheOverlayThenPassesThrough()
	{
		AtTheMenu();
		Assert.True(GTNavigation.I.ShowOverlay(Menu.DifficultyOverlay));
		GTPopup.ShowWarningPopup((GTFormattedLocalizedText)"First");
		GTPopup.ShowErrorPopup((GTFormattedLocalizedText)"Second");

		Assert.True(Escape.Execute());
		Assert.True(GTPopup.IsPopupActive());
		Assert.True(Escape.Execute());
		Assert.False(GTPopup.IsPopupActive());
		Assert.True(GTNavigation.I.IsOverlayOpened(Menu.DifficultyOverlay));

		Assert.True(Escape.Execute());
		Assert.False(GTNavigation.I.IsOverlayOpened(Menu.DifficultyOverlay));
		Assert.False(Escape.Execute());
	}

	[Fact]
	public void EachPopupKindCallsItsCallbacksAndAPromptHandsOnTheEnteredValues()
	{
		AtTheMenu();
		var calls = new List<string>();

		GTPopup.ShowNotificationPopup((GTFormattedLocalizedText)"n", () => calls.Add("notification")).PressCloseButton();
		GTPopup.ShowWarningPopup((GTFormattedLocalizedText)"w", () => calls.Add("warning")).PressCloseButton();
		GTPopup.ShowErrorPopup((GTFormattedLocalizedText)"e", () => calls.Add("error")).PressCloseButton();
		GTPopup.ShowConfirmPopup((GTFormattedLocalizedText)"c", () => calls.Add("yes"), () => calls.Add("no")).PressPositiveButton();
		GTPopup.ShowConfirmPopup((GTFormattedLocalizedText)"c", () => calls.Add("yes"), () => calls.Add("no")).PressNegativeButton();

		var prompt = GTPopup.MakePromptPopup((GTFormattedLocalizedText)"p", (GTFormattedLocalizedText)"name?",
			data => data["name"] != "", data => calls.Add("submit " + data["name"] + " " + data["agree"]), () => calls.Add("cancel"));
		prompt.formHelper.AddTextField((GTFormattedLocalizedText)"Name", "name");
		prompt.formHelper.AddCheckbox((GTFormattedLocalizedText)"Agree", "agree");
		prompt.Show().PressSubmitButton();
		Assert.True(prompt.IsShowing());
		prompt.SetData("name", "Anna");
		prompt.SetData("agree", "True");
		prompt.PressSubmitButton();
		GTPopup.ShowPromptPopup((GTFormattedLocalizedText)"p", (GTFormattedLocalizedText)"m", null, () => calls.Add("cancel")).PressNegativeButton();

		Assert.Equal(new[] { "notification", "warning", "error", "yes", "no", "submit Anna True", "cancel" }, calls);
		Assert.False(GTPopup.IsPopupActive());
	}

	[Fact]
	public void ALoadingTaskHandsItsTypedResultToItsListener()
	{
		string loaded = null;
		var task = new GTTask<string>(null, (thisTask, step) => { if (step == 1) thisTask.SetSucceeded("data"); });
		task.AddOnCompletedListener((IGTTaskResult<string> result) => loaded = result.Result);
		GTLoadingOverlay.ShowFullcoverLoading(task, null);
		World.Frames(3);
		Assert.Equal("data", loaded);
	}
}
