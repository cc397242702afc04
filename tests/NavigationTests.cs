using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GameToolkit.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu's screens and overlays a main scene would hold (not in Program.BuildWorld yet). GTNavigation gathers
/// canvases, definitions and variables once, when the scene starts, so they are made before the world is built
/// (inactive, as Unity creates a scene), then joined to the world's own assets.
/// </summary>
static class Menu
{
	public static GameObject Root;
	public static GTScreenDefinition BasicUIScreen, GatedScreen;
	public static GTOverlayDefinition DifficultyOverlay, RoundStatsOverlay;
	public static GTNavigationBoolCondition LicenceCondition;
	public static DifficultySelector Difficulty;
	public static ScenarioStarter Starter;
	public static RoundStatsUI Stats;
	static bool joined;

	[ModuleInitializer]
	internal static void Build()
	{
		Root = new GameObject("Menu UI");
		Root.SetActive(false);

		BasicUIScreen = Asset<GTScreenDefinition>("BasicUI");
		Starter = Canvas<GTScreenCanvas>("BasicUI Screen").gameObject.AddComponent<ScenarioStarter>();
		Starter.GetComponent<GTScreenCanvas>().definition = BasicUIScreen;
		Starter.difficultyVariable = Asset<GTNavigationStringVariable>("difficultyVariable");
		BasicUIScreen.onOpen.AddListener(Starter.StartScenario);

		var buttonPrefab = new GameObject("Difficulty Button", typeof(RectTransform));
		StandInEngine.MarkAsPrefab(buttonPrefab);
		var button = buttonPrefab.AddComponent<DifficultyButton>();
		button.button = buttonPrefab.AddComponent<Button>();
		button.buttonText = buttonPrefab.AddComponent<TextMeshProUGUI>();

		DifficultyOverlay = Asset<GTOverlayDefinition>("DifficultySelector");
		DifficultyOverlay.opensAutomatically = false;
		var difficultyCanvas = Canvas<GTOverlayCanvas>("DifficultySelector Overlay");
		difficultyCanvas.definition = DifficultyOverlay;
		Difficulty = difficultyCanvas.gameObject.AddComponent<DifficultySelector>();
		Difficulty.difficultyButtonPrefab = buttonPrefab;
		Difficulty.buttonParent = Difficulty.panel = new GameObject("Buttons", typeof(RectTransform)).GetComponent<RectTransform>();
		Difficulty.buttonParent.SetParent(difficultyCanvas.transform);
		Difficulty.difficultyOverlay = DifficultyOverlay;
		Difficulty.basicUIScreen = BasicUIScreen;
		Difficulty.difficultyVariable = Starter.difficultyVariable;
		difficultyCanvas.onOpen.AddListener(Difficulty.OnOpens);

		var loading = new GameObject("Loading UI");
		loading.transform.SetParent(Root.transform);
		loading.AddComponent<LoadingUI>().loadingScreen = new GameObject("Loading Screen");

		RoundStatsOverlay = Asset<GTOverlayDefinition>("RoundStats");
		RoundStatsOverlay.opensAutomatically = RoundStatsOverlay.canBeClosedByUser = false;
		var statsCanvas = Canvas<GTOverlayCanvas>("RoundStats Overlay");
		statsCanvas.definition = RoundStatsOverlay;
		Stats = statsCanvas.gameObject.AddComponent<RoundStatsUI>();
		Stats.roundStatsVariable = Asset<GTNavigationObjectVariable>("roundStatsVariable");
		Stats.roundStatsVariable.allowedType = "RoundStats";
		BasicUIScreen.allowedOverlays.Add(RoundStatsOverlay);
		var result = new GameObject("Result", typeof(RectTransform));
		result.transform.SetParent(statsCanvas.transform);
		result.AddComponent<TextMeshProUGUI>();
		Stats.resultText = result.AddComponent<LocalizedTextBehaviour>();
		Stats.notFinished = Asset<LocalizedText>("notFinished");
		Stats.finishedOnTime = Asset<LocalizedText>("finishedOnTime");
		Stats.finishedEarly = Asset<LocalizedText>("finishedEarly");
		Stats.finishedLate = Asset<LocalizedText>("finishedLate");
		Stats.rows = new Dictionary<KPI, RoundStatsColumn>();
		statsCanvas.onOpen.AddListener(Stats.OnOpen);

		// The story the tutorial resets
		var storyOverlay = Asset<GTOverlayDefinition>("Story");
		storyOverlay.opensAutomatically = false;
		var story = Canvas<GTOverlayCanvas>("Story Overlay");
		story.definition = storyOverlay;
		story.gameObject.AddComponent<GTStory>().storyOverlayDefinition = storyOverlay;
		story.GetComponent<GTStory>().storyProgress = Asset<GTSerializablePreference>("storyProgress");

		// A screen only reachable with an active licence
		GatedScreen = Asset<GTScreenDefinition>("Gated");
		Canvas<GTScreenCanvas>("Gated Screen").definition = GatedScreen;
		LicenceCondition = Asset<GTNavigationBoolCondition>("LicenceActive");
		GatedScreen.screenConditions.Add(LicenceCondition);
	}

	/// <summary>Joins the menu to the world's assets (the scenario selector screen and its variables).</summary>
	public static void Join()
	{
		_ = World.Root;
		if (joined) return;
		joined = true;
		var selector = GTNavigation.I.startScreen;
		ScenarioSelectorUI.I.difficultySelectorOverlay = DifficultyOverlay;
		Difficulty.scenarioIndexVariable = Starter.scenarioIndexVariable = ScenarioSelectorUI.I.scenarioIndexVariable;
		LicenceCondition.variable1 = ScenarioSelectorUI.I.licenceActive;
		selector.allowedOverlays.Add(DifficultyOverlay);
		selector.incomingScreens.Add(BasicUIScreen);
		BasicUIScreen.incomingScreens.Add(selector);
		GatedScreen.incomingScreens.Add(selector);
		Stats.scenarioSelectorScreen = selector;
		Root.SetActive(true);

		// The popup window shows its title and texts, as the scene's would (pooled windows keep what they were made with)
		var form = GTPopup.I.popupWindowPrefab.form;
		if (form.plainTextPrefab != null) return;
		var title = new GameObject("Title", typeof(RectTransform));
		title.transform.SetParent(form.transform);
		form.titleText = title.AddComponent<TextMeshProUGUI>();
		var text = new GameObject("Text", typeof(RectTransform));
		StandInEngine.MarkAsPrefab(text);
		form.plainTextPrefab = text.AddComponent<TextMeshProUGUI>();
	}

	static T Asset<T>(string name) where T : ScriptableObject
	{
		var asset = ScriptableObject.CreateInstance<T>();
		asset.name = name;
		if (asset is GTNavigationVariableRoot variable) variable.variableName = name;
		return asset;
	}

	static T Canvas<T>(string name) where T : GTBaseCanvas
	{
		var canvas = new GameObject(name, typeof(RectTransform));
		canvas.transform.SetParent(Root.transform);
		canvas.AddComponent<Canvas>();
		return canvas.AddComponent<T>();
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
