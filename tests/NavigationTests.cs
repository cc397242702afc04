/*
 * Drives the main scene's menu through the GTNavigation, GTPopup and loading-overlay singletons
 * and checks what each action leaves behind. The tests wait on frames between steps because screen
 * changes, overlays and stories settle on later frames. Each fact begins from World.AtTheMenu, and
 * the facts that play a round end back at the menu. The licence variable on ScenarioSelectorUI is
 * shared state: tests set it true only to pass the gate and then set it back, and the blocking
 * fact asserts that it starts false. The tutorial fact relies on two helpers: Read lets stories
 * finish, and Plan presses a leverancier's schedule up day by day.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu of the main scene (Program.BuildWorld): the scenario selector, the difficulty overlay, the BasicUI screen
/// behind the licence gate, the round stats; navigation rules, escape, popups and loading tasks.
/// </summary>
public class NavigationTests
{
	/// <summary>
	/// Execute returns true when it handled the key by closing a popup or an overlay, and false
	/// when nothing was left for it to close, as the escape fact asserts.
	/// </summary>
	static GTCommandDefinition Escape => GTCommands.I.GetEscapeCommand();

	/// <summary>
	/// The returned screen definition is the selector, which later IsCurrentScreen checks compare
	/// against.
	/// </summary>
	static GTScreenDefinition AtTheMenu() => World.AtTheMenu();
	/// <summary>
	/// These properties are expression-bodied, so each use looks up the singleton or scene object
	/// again instead of keeping an instance from an earlier test.
	/// </summary>
	static GTOverlayDefinition DifficultyOverlay => ScenarioSelectorUI.I.difficultySelectorOverlay;
	static DifficultySelector Difficulty => World.Find<DifficultySelector>();
	static GTOverlayDefinition RoundStatsOverlay => World.Overlay("RoundStats").definition;

	[Fact]
	public void FromTheSelectorThroughTheChosenDifficultyARoundRunsEndsShowsItsStatsAndReturnsToTheMenu()
	{
		// Kept so that later asserts can check that navigation stayed on the selector or came back
		// to it.
		var selector = AtTheMenu();

		// Starting a scenario from the selector first opens the difficulty overlay rather than the
		// round. The overlay appears on a later frame, so the test polls for it.
		ScenarioSelectorUI.I.StartTestScenario(0);
		Assert.True(World.FramesUntil(() => GTNavigation.I.IsOverlayOpened(DifficultyOverlay)));
		// The buttons come back in child order, so index 1 is the second difficulty, the one the
		// round below is expected to carry.
		var buttons = Difficulty.buttonParent.GetComponentsInChildren<DifficultyButton>();
		Assert.Equal(new[] { "Makkelijk", "Moeilijk" }, System.Array.ConvertAll(buttons, b => b.buttonText.text));

		// Without a valid licence the gate keeps the round from starting
		buttons[1].button.onClick.Invoke();
		// Ten frames give a navigation that should have been blocked time to show up as a screen
		// change.
		World.Frames(10);
		Assert.True(GTNavigation.I.IsCurrentScreen(selector));

		// The licence is switched on only for this click. It is switched off again once BasicUI is
		// reached, so later facts find it false.
		ScenarioSelectorUI.I.licenceActive.Value = true;
		buttons[1].button.onClick.Invoke();
		Assert.True(World.FramesUntil(() => GTNavigation.I.IsCurrentScreen(World.BasicUIScreen)));
		ScenarioSelectorUI.I.licenceActive.Value = false;
		World.Frames(2);
		// The move to the BasicUI screen also closes the difficulty overlay.
		Assert.False(GTNavigation.I.IsOverlayOpened(DifficultyOverlay));
		Assert.Equal("Testproject", GameState.I.Scenario.name);
		Assert.Equal("Moeilijk", GameState.I.Difficulty.name);
		Assert.False(GameSimulation.I.RoundEnded);

		// The investment shop opens with the round and holds the clock; the start story follows it
		Assert.True(GTNavigation.I.IsOverlayOpened(InvestmentShop.I.shopOverlay) && GameClock.I.IsPaused);
		// Popups shown at the round's start are cleared first, because an open popup blocks
		// navigation, as the blocking fact shows.
		World.ClosePopups();
		GTNavigation.I.CloseOverlay(InvestmentShop.I.shopOverlay, false);
		World.Frames(2);
		// Closing the shop hands over to the start story, and the clock stays paused while it
		// runs.
		Assert.True(GTNavigation.I.IsOverlayOpened(GTStory.I.storyOverlayDefinition) && GameClock.I.IsPaused);
		// The story finishes on its own; the clock running again is the sign that it has ended.
		Assert.True(World.FramesUntil(() => !GameClock.I.IsPaused));
		Assert.False(GTNavigation.I.IsOverlayOpened(GTStory.I.storyOverlayDefinition));

		World.Console("timescale 20");
		// Running at timescale 20 lets the round end within the limit passed to FramesUntil.
		Assert.True(World.FramesUntil(() => GameSimulation.I.RoundEnded, 30f));
		World.Frames(2);
		Assert.True(GTNavigation.I.IsOverlayOpened(RoundStatsOverlay));
		// No deliveries were planned in this round, so the result text is the notFinished asset;
		// Assert.Same compares references.
		Assert.Same(RoundStatsUI.I.notFinished, RoundStatsUI.I.resultText.LocalizedAsset);
		// Rows are keyed by KPI. Field 0 holds the localized KPI name and field 1 holds the
		// amount, which starts with the euro sign.
		var staff = RoundStatsUI.I.rows[KPI.StaffCost].textFields;
		Assert.Equal(GameLocalization.I.Localize(KPI.StaffCost).Value, staff[0].text);
		Assert.StartsWith("€", staff[1].text);

		// Returning to the menu must also close the stats overlay.
		RoundStatsUI.I.BackToMenu();
		World.Frames(2);
		Assert.True(GTNavigation.I.IsCurrentScreen(selector));
		Assert.False(GTNavigation.I.IsOverlayOpened(RoundStatsOverlay));
	}

	[Fact]
	public void TheTutorialStartsWithItsOneDifficultyAndItsStoriesLeadThePlayerWithTheClockHeld()
	{
		// The returned screen is not needed here, because the tutorial is started directly and not
		// through the difficulty overlay.
		AtTheMenu();

		ScenarioSelectorUI.I.licenceActive.Value = true;
		ScenarioSelectorUI.I.StartTutorial();
		Assert.True(World.FramesUntil(() => GTNavigation.I.IsCurrentScreen(World.BasicUIScreen)));
		ScenarioSelectorUI.I.licenceActive.Value = false;
		World.Frames(2);
		Assert.Equal("Oefenproject", GameState.I.Scenario.name);
		Assert.Equal("Uitleg", GameState.I.Difficulty.name);
		// The tutorial's single difficulty is set without the overlay ever filling buttonParent.
		Assert.Empty(Difficulty.buttonParent.GetComponentsInChildren<DifficultyButton>());

		// No investment shop; the intro story holds the clock, with the e-mail and phone buttons off
		var tutorial = MBTutorial.I;
		Assert.False(GTNavigation.I.IsOverlayOpened(InvestmentShop.I.shopOverlay));
		Assert.True(GTStory.I.IsActiveStoryScript(tutorial.intro1) && GTNavigation.I.IsOverlayOpened(GTStory.I.storyOverlayDefinition));
		Assert.True(GameClock.I.IsPaused && !ToolsUI.I.emailButton.interactable && !ToolsUI.I.phoneButton.interactable);
		// IsTriggeredBefore turns true once the story has been told. The thirty frames that follow
		// show that the clock stays held after the intro until the player acts.
		Assert.True(World.FramesUntil(() => tutorial.intro1.IsTriggeredBefore()));
		World.Frames(30);
		Assert.True(GameClock.I.IsPaused);

		// Opening the contract shop tells of it; choosing the walls' leverancier goes on
		ScheduleUI.I.GetContractRow(BuildingMaterial.PrefabWanden, ContractType.Leverancier).OpenContractShop();
		World.Frames(2);
		Assert.True(GTStory.I.IsActiveStoryScript(tutorial.contracten1));
		Assert.True(World.FramesUntil(() => tutorial.contracten1.IsTriggeredBefore()));
		// The first entry's choose button confirms that leverancier, which moves the tutorial on
		// to contracten2.
		ContractShop.I.GetFirstEntry().GetChooseButton().onClick.Invoke();
		World.Frames(30);
		Assert.True(GTStory.I.IsActiveStoryScript(tutorial.contracten2) && GameClock.I.IsPaused);
		Read();

		// The other leveranciers: wanden1; the walls' deliveries planned as the stories ask: wanden2 to wanden6, isolatie1
		foreach (var material in new[] { BuildingMaterial.Isolatie, BuildingMaterial.Gevelstenen })
		{
			// The other two materials get their first-listed leverancier in the same way, with
			// each story read before the next shop opens.
			ScheduleUI.I.GetContractRow(material, ContractType.Leverancier).OpenContractShop();
			World.Frames(2);
			ContractShop.I.GetFirstEntry().GetChooseButton().onClick.Invoke();
			Read();
		}
		Assert.True(tutorial.wanden1.IsTriggeredBefore());
		Plan(BuildingMaterial.PrefabWanden, (new Date(0, Weekday.Monday), 5), (new Date(0, Weekday.Wednesday), 5), (new Date(0, Weekday.Friday), 5));
		Assert.True(new[] { tutorial.wanden2, tutorial.wanden3, tutorial.wanden4, tutorial.wanden5, tutorial.wanden6, tutorial.isolatie1 }.All(s => s.IsTriggeredBefore()));

		// Insulation that leaves the building unfinished is refused; the full plan goes on to the facade
		Plan(BuildingMaterial.Isolatie, (new Date(0, Weekday.Tuesday), 5));
		// The refused plan sets off isolatieFail and holds back the facade story.
		Assert.True(tutorial.isolatieFail.IsTriggeredBefore() && !tutorial.gevelstenen1.IsTriggeredBefore());
		Plan(BuildingMaterial.Isolatie, (new Date(0, Weekday.Thursday), 5), (new Date(1, Weekday.Monday), 1), (new Date(1, Weekday.Tuesday), 4));
		Assert.True(tutorial.gevelstenen1.IsTriggeredBefore() && GameClock.I.IsPaused);
		// The round is ended and the menu restored so that the next fact starts from the selector.
		World.EndRound();
		AtTheMenu();
	}

	// Reads the stories told meanwhile to their end.
	static void Read()
	{
		// The two frames let a story started by the previous action open first. Without them,
		// FramesUntil could see no story overlay yet and return at once.
		World.Frames(2);
		Assert.True(World.FramesUntil(() => !GTNavigation.I.IsOverlayOpened(GTStory.I.storyOverlayDefinition)));
	}

	// Plans a leverancier as the player does: scheduling its row, + on each day up to the amount, done.
	static void Plan(BuildingMaterial material, params (Date date, int amount)[] plan)
	{
		var row = ScheduleUI.I.GetContractRow(material, ContractType.Leverancier);
		row.StartScheduling();
		// Pressing waits until the capacity of every planned date is revealed.
		Assert.True(World.FramesUntil(() => plan.All(p => row.ContractState.IsCapacityRevealed(p.date))));
		// Stories set off by starting the scheduling are read before any press.
		Read();
		foreach (var (date, amount) in plan)
		{
			// The per-date entries sit in the middle part of the material's row.
			var entry = ScheduleUI.I.GetContractRowMiddle(material, ContractType.Leverancier).GetContractRowEntry(date);
			// Counting starts from the amount already scheduled, so a date already at or above its
			// amount gets no press. For example, 0 scheduled and an amount of 5 gives five
			// presses, each followed by Read.
			for (int pressed = row.ContractState.GetScheduleAt(date); pressed < amount; pressed++)
			{
				entry.IncreaseScheduled();
				Read();
			}
		}
		// Stopping the scheduling can set off a story, which is read before returning.
		row.StopScheduling();
		Read();
	}

	[Fact]
	public void AFalseConditionAnUnlistedSourceOrAnOpenPopupBlocksTheMove()
	{
		var selector = AtTheMenu();
		bool? possible = null;
		// The object is created inactive so that toScreen and both listeners are in place when
		// activation makes the trigger judge the move and set possible.
		var triggerObject = new GameObject("Trigger");
		triggerObject.SetActive(false);
		var trigger = triggerObject.AddComponent<GTNavigationEventTrigger>();
		trigger.toScreen = World.BasicUIScreen;
		trigger.onPossible.AddListener(() => possible = true);
		trigger.onNotPossible.AddListener(() => possible = false);
		triggerObject.SetActive(true);

		Assert.False(ScenarioSelectorUI.I.licenceActive.Value);
		// With the licence off, the trigger reports the move as not possible.
		Assert.False(possible);
		// A blocked move returns BLOCKED and leaves the current screen unchanged.
		Assert.Equal(NavigationCheckValue.BLOCKED, GTNavigation.I.NavigateToScreen(World.BasicUIScreen, NavigationTriggerCause.BUTTON_PRESS));
		Assert.True(GTNavigation.I.IsCurrentScreen(selector));

		// Not listed as a source of the selector
		Assert.Equal(NavigationCheckValue.BLOCKED, GTNavigation.I.NavigateToScreen(selector, NavigationTriggerCause.FLOW));
		// A variable made after the navigation began, so nobody listens to it, takes its value
		var late = ScriptableObject.CreateInstance<GTNavigationBoolVariable>();
		late.Value = true;
		Assert.True(late.Value);

		var popup = GTPopup.ShowNotificationPopup((GTFormattedLocalizedText)"Wait");
		Assert.Equal(NavigationCheckValue.BLOCKED, GTNavigation.I.NavigateToScreen(World.BasicUIScreen, NavigationTriggerCause.BUTTON_PRESS));
		// The popup is closed and the trigger destroyed so that neither remains in the scene for
		// later facts.
		popup.PressCloseButton();
		Object.Destroy(triggerObject);
		World.Frames(1);
		Assert.True(GTNavigation.I.IsCurrentScreen(selector));
	}

	[Fact]
	public void EscapeClosesTheTopPopupThenTheOverlayThenPassesThrough()
	{
		AtTheMenu();
		// ShowOverlay returns true when the overlay opens.
		Assert.True(GTNavigation.I.ShowOverlay(DifficultyOverlay));
		// This list records dismissal callbacks in the order they run.
		var dismissed = new List<string>();
		GTPopup.ShowWarningPopup((GTFormattedLocalizedText)"First", () => dismissed.Add("warning"));
		GTPopup.ShowErrorPopup((GTFormattedLocalizedText)"Second");
		GTPopup.ShowConfirmPopup((GTFormattedLocalizedText)"Third", () => dismissed.Add("yes"), () => dismissed.Add("no"));

		// Escape dismisses a popup as its close or cancel button does
		Assert.True(Escape.Execute());
		// The confirm popup, shown last, sits on top, so escape runs its negative callback.
		Assert.Equal(new[] { "no" }, dismissed);
		// This escape closes the error popup, which has no callback; the warning popup is still
		// showing.
		Assert.True(Escape.Execute());
		Assert.True(GTPopup.IsPopupActive());
		// The third escape closes the warning popup and runs its callback.
		Assert.True(Escape.Execute());
		Assert.False(GTPopup.IsPopupActive());
		Assert.Equal(new[] { "no", "warning" }, dismissed);
		// The overlay under the popups stays open while any popup remains.
		Assert.True(GTNavigation.I.IsOverlayOpened(DifficultyOverlay));

		Assert.True(Escape.Execute());
		Assert.False(GTNavigation.I.IsOverlayOpened(DifficultyOverlay));
		// With nothing left to close, Execute returns false.
		Assert.False(Escape.Execute());
	}

	[Fact]
	public void EachPopupKindCallsItsCallbacksAndAPromptHandsOnTheEnteredValues()
	{
		AtTheMenu();
		var calls = new List<string>();

		// Each Show call returns its window, which is pressed at once. The callbacks run in press
		// order, which the final ordered assert relies on.
		GTPopup.ShowNotificationPopup((GTFormattedLocalizedText)"n", () => calls.Add("notification")).PressCloseButton();
		GTPopup.ShowWarningPopup((GTFormattedLocalizedText)"w", () => calls.Add("warning")).PressCloseButton();
		GTPopup.ShowErrorPopup((GTFormattedLocalizedText)"e", () => calls.Add("error")).PressCloseButton();
		GTPopup.ShowConfirmPopup((GTFormattedLocalizedText)"c", () => calls.Add("yes"), () => calls.Add("no")).PressPositiveButton();
		GTPopup.ShowConfirmPopup((GTFormattedLocalizedText)"c", () => calls.Add("yes"), () => calls.Add("no")).PressNegativeButton();

		// MakePromptPopup builds the prompt without showing it. The first verifier refuses an
		// empty name, and submit hands over the data dictionary keyed by the field keys.
		var prompt = GTPopup.MakePromptPopup((GTFormattedLocalizedText)"p", (GTFormattedLocalizedText)"name?",
			data => data["name"] != "", data => calls.Add("submit " + data["name"] + " " + data["agree"]), () => calls.Add("cancel"));
		// The keys given here, "name" and "agree", are the keys the verifier and the submit
		// callback read.
		prompt.formHelper.AddTextField((GTFormattedLocalizedText)"Name", "name");
		prompt.formHelper.AddCheckbox((GTFormattedLocalizedText)"Agree", "agree");
		prompt.AddDataVerifier(data => true); // an added verifier does not overrule the first one's refusal
		// Submitting with the name field empty is refused, so the prompt stays showing.
		prompt.Show().PressSubmitButton();
		Assert.True(prompt.IsShowing());
		prompt.SetData("name", "Anna");
		// The checkbox value is set as the string "True", which the submit callback then joins
		// into its text.
		prompt.SetData("agree", "True");
		prompt.PressSubmitButton();
		// The negative button of a prompt runs its cancel callback.
		GTPopup.ShowPromptPopup((GTFormattedLocalizedText)"p", (GTFormattedLocalizedText)"m", null, () => calls.Add("cancel")).PressNegativeButton();

		Assert.Equal(new[] { "notification", "warning", "error", "yes", "no", "submit Anna True", "cancel" }, calls);
		Assert.False(GTPopup.IsPopupActive());
	}

	[Fact]
	public void ALoadingTaskHandsItsTypedResultToItsListener()
	{
		string loaded = null;
		// The step callback succeeds only on step 1. Three frames are enough for the fullcover
		// loading to reach that step and pass the string to the typed listener.
		var task = new GTTask<string>(null, (thisTask, step) => { if (step == 1) thisTask.SetSucceeded("data"); });
		task.AddOnCompletedListener((IGTTaskResult<string> result) => loaded = result.Result);
		GTLoadingOverlay.ShowFullcoverLoading(task, null);
		World.Frames(3);
		Assert.Equal("data", loaded);
	}
}
