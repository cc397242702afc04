/*
 * Drives the main scene's game screen through a running round and checks that its widgets show the
 * game state. Each test starts a round, acts through UI components or GameInput, advances the
 * simulation with World.Frames or World.FramesUntil, and compares texts, sprites and active flags
 * with GameState, GameClock and the style settings. All tests share the one scene World builds per
 * process, so each starts its own round, and the phone test ends the rounds it leaves behind.
 * Private widget fields are read by reflection through Field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game screen of the main scene (Program.BuildWorld) against a running round: the planning board, shops,
/// storage, trucks, phone, mail and displays.
/// </summary>
public class ScreenTests
{
	/// <summary>
	/// Runs one extra frame after RoundTests.Start before any assertion reads the screen.
	/// </summary>
	static void StartRound()
	{
		RoundTests.Start();
		World.Frames(1);
	}

	/// <summary>
	/// Reads a public or private instance field by name from the object's runtime type and casts it
	/// to T. An unknown name makes GetField return null, so GetValue throws a
	/// NullReferenceException; a wrong T throws an InvalidCastException.
	/// </summary>
	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

	/// <summary>
	/// Walks one contract row end to end: the day indicators, the empty row's colouring, buying
	/// from the contract shop, then planning with the plus and minus buttons.
	/// </summary>
	[Fact]
	public void ThePlanningBoardShowsTheRoundTheShopChoosesAContractAndThePlusMinusButtonsPlan()
	{
		StartRound();
		var schedule = ScheduleUI.I;
		var days = schedule.scheduleMiddle.GetDayIndicatorsRow();
		// The deadline day's indicator carries the deadline marker, and no indicator exists for
		// the date equal to TotalBuildDays.
		var deadline = (DayIndicator)days.GetEntry(GameState.I.ScenarioCollection.deadline);
		Assert.True(deadline.deadline.activeSelf);
		// The deadline's indicator is labelled with the second week of the test scenario.
		Assert.Equal("W2", deadline.weekText.text);
		Assert.Null(days.GetEntry(new Date(GameClock.I.TotalBuildDays)));

		// The leverancier row for walls: no contract yet, coloured by its material
		var row = schedule.GetContractRow(BuildingMaterial.PrefabWanden, ContractType.Leverancier);
		Assert.True(row.noContractState.activeSelf);
		Assert.Equal(GameStyle.I.GetSettings(BuildingMaterial.PrefabWanden).darkColor, row.contractTypeText.color);
		Assert.Same(GameStyle.I.GetSettings(ContractType.Leverancier).generalIcon, row.contractTypeImage.sprite);

		// The shop lists the leveranciers for walls, least reliable first; choosing confirms and closes it
		row.OpenContractShop();
		// One frame lets the shop overlay open before it is checked.
		World.Frames(1);
		Assert.True(World.Overlay("ContractShop").IsOpen());
		var first = ContractShop.I.GetFirstEntry();
		Assert.Equal("Prefab Zuid", Field<TMP_Text>(first, "contractName").text);
		// The shop has two entries for walls in the test scenario.
		Assert.Equal(2, ContractShop.I.contractShopEntriesParent.childCount);
		first.GetChooseButton().onClick.Invoke();
		// Thirty frames give the overlay time to close before the check.
		World.Frames(30);
		Assert.False(World.Overlay("ContractShop").IsOpen());
		Assert.Equal("Prefab Zuid", GameState.I.GetContractState(ContractType.Leverancier, BuildingMaterial.PrefabWanden).Contract.name);
		Assert.Equal("Prefab Zuid", row.contractButtonText.text);
		Assert.True(row.hasContractState.activeSelf);

		// Scheduling reveals the capacity (the phone calls meanwhile); + and - change the plan
		row.StartScheduling();
		// Once scheduling starts, the scheduling buttons show and the shop button stops taking
		// clicks.
		Assert.True(row.schedulingButtons.activeSelf);
		Assert.False(row.contractShopButton.interactable);
		var state = row.ContractState;
		var monday = new Date(0);
		// Day 0's capacity is revealed only after the phone call completes over several frames, so
		// the test waits up to FramesUntil's default ten seconds of real time.
		Assert.True(World.FramesUntil(() => state.IsCapacityRevealed(monday)));
		var entry = schedule.GetContractRowMiddle(BuildingMaterial.PrefabWanden, ContractType.Leverancier).GetContractRowEntry(monday);
		Assert.True(entry.capacityObject.activeSelf && entry.editObject.activeSelf);
		Assert.Equal(state.GetCapacityAt(monday).ToString(), entry.capacityText.text);
		// Two increases and one decrease leave one unit planned on day 0 (0 → 1 → 2 → 1). The
		// entry and the row's material count on the right both show it.
		entry.IncreaseScheduled();
		entry.IncreaseScheduled();
		entry.DecreaseScheduled();
		Assert.Equal(1, state.GetScheduleAt(monday));
		Assert.Equal("1", entry.scheduledText.text);
		Assert.True(entry.scheduledVisual.activeSelf && entry.minusButton.activeSelf);
		Assert.Equal("1", schedule.GetContractRowRight(BuildingMaterial.PrefabWanden, ContractType.Leverancier).materialCountText.text);
		// Stopping hides the edit controls and makes the shop button clickable again.
		row.StopScheduling();
		Assert.False(entry.editObject.activeSelf);
		Assert.True(row.contractShopButton.interactable && row.normalButtons.activeSelf);
	}

	/// <summary>
	/// Buys the last contract the shop lists for the material and type through GameInput. It then
	/// plans the same amount on each given day, asserting that each change succeeds, and returns
	/// the contract state it planned.
	/// </summary>
	static ContractState Plan(BuildingMaterial material, ContractType type, int amount, params int[] days)
	{
		GameInput.I.ConfirmContract(GameInput.I.OpenContractShop(type, material).Last());
		GameInput.I.CloseContractShop();
		var state = GameState.I.GetContractState(type, material);
		GameInput.I.StartScheduling(state);
		// With amount 3 and days 0 and 1, this plans three on day 0 and three on day 1.
		foreach (var d in days) Assert.Equal(GameInput.ChangeScheduleResult.SUCCESS, GameInput.I.ChangeSchedule(state, new Date(d), amount));
		GameInput.I.StopScheduling(state);
		return state;
	}

	/// <summary>
	/// Plans walls from a leverancier and a transporteur on days 0 and 1. It then follows the
	/// leverancier's stock, the driving truck and the storage slots through the evenings and
	/// mornings.
	/// </summary>
	[Fact]
	public void StorageTrucksAndTheLeveranciersStockFollowTheDeliveries()
	{
		StartRound();
		Plan(BuildingMaterial.PrefabWanden, ContractType.Leverancier, 3, 0, 1);
		Plan(BuildingMaterial.PrefabWanden, ContractType.Transporteur, 3, 0, 1);
		// The slots are gathered including inactive ones, so their count equals the scenario's
		// storage capacity. All start empty, and all but five show the full-storage penalty
		// visual.
		var slots = StorageUI.I.storageSlotsParent.GetComponentsInChildren<StorageSlotUI>(true);
		Assert.Equal(GameState.I.Scenario.storageCapacity, slots.Length);
		Assert.True(slots.All(s => !s.quantityContainer.activeSelf));
		Assert.Equal(5, slots.Count(s => !s.fullStoragePenaltyVisual.activeSelf));

		// Waits up to 60 seconds of real time for the clock to reach the given day and day part.
		// It returns false if time runs out, so each caller asserts the result.
		bool At(int day, GameClock.DayPart part) => World.FramesUntil(() => GameClock.I.Date == new Date(day)
			&& GameClock.I.CurrentDayPart == part, 60);
		// The leverancier's displayed stock of walls, compared as a string.
		var stock = World.Find<LeverancierStorageUI>().materialCountTexts[BuildingMaterial.PrefabWanden];
		Assert.True(At(0, GameClock.DayPart.AFTERNOON));
		GameClock.I.TimeScale = 0.5f; // evenings long enough for each truck of the day (a test day lasts a second)
		// The three walls planned for day 0 appear in the leverancier's stock while it is still
		// afternoon, as the next line checks.
		Assert.True(World.FramesUntil(() => stock.text == "3"));
		Assert.Equal(GameClock.DayPart.AFTERNOON, GameClock.I.CurrentDayPart);
		// Two frames into the evening the walls have left the stock, and the first truck found
		// shows two items and the walls' truck icon.
		Assert.True(At(0, GameClock.DayPart.EVENING));
		World.Frames(2);
		Assert.Equal("0", stock.text);
		var truck = TrucksUI.I.trucksParent.GetComponentInChildren<DrivingTruck>();
		Assert.Equal("2", truck.itemsCountText.text);
		Assert.Same(GameStyle.I.GetSettings(BuildingMaterial.PrefabWanden).truckIcon, truck.truckImage.sprite);
		// The trucks brought what the storage holds, before the morning checks it
		void CheckMorning(int day)
		{
			// Remembers the log length, so only lines written while waiting for this morning are
			// searched.
			int before = World.Log.Count;
			Assert.True(At(day, GameClock.DayPart.MORNING));
			World.Frames(2);
			// The log is locked because the engine's log callback appends to it under the same
			// lock. Neither a missed delivery nor a missing slot may be logged.
			lock (World.Log) Assert.DoesNotContain(World.Log.Skip(before), l => l.Contains("Expected delivery not received") || l.Contains("Could not find storage slot"));
			// Each slot's text and wall visual must match the storage state: a positive quantity
			// shows the visual, zero hides it.
			for (int i = 0; i < slots.Length; i++)
			{
				var content = GameState.I.StorageState.GetSlot(i);
				Assert.Equal(content.quantity.ToString(), slots[i].quantityText.text);
				Assert.Equal(content.quantity > 0, slots[i].prefabWandenVisual.activeSelf);
			}
		}
		// Day 0's deliveries are checked on the morning of day 1.
		CheckMorning(1);
		// Day 1: the first truck, arriving first, fills the slot left half full and half of the next; the second the rest
		Assert.True(At(1, GameClock.DayPart.EVENING));
		DrivingTruck first = null;
		// The assignment inside the condition keeps the first truck that appears in day 1's
		// evening.
		Assert.True(World.FramesUntil(() => (first = TrucksUI.I.trucksParent.GetComponentInChildren<DrivingTruck>()) != null));
		// Finishing this truck's delivery at once makes it arrive first; the morning of day 2 then
		// checks the slots again.
		first.FinishDelivery();
		CheckMorning(2);
	}

	/// <summary>
	/// Covers the phone's call and message flow, the inbox and the office-phone light, the agenda's
	/// incident e-mail, and a capacity request made while a status answer is shown.
	/// </summary>
	[Fact]
	public void ThePhoneCallsAndKeepsMessagesAndTheAgendaOpensTheEmail()
	{
		StartRound();
		var phone = PhoneUI.I;
		var row = ScheduleUI.I.GetContractRow(BuildingMaterial.PrefabWanden, ContractType.Arbeidskracht);
		// A status request opens the phone in its calling view, showing the arbeidskracht
		// contract's name.
		row.RequestStatus();
		Assert.True(World.Overlay("Phone").IsOpen() && phone.callingUI.activeSelf && !phone.messageUI.activeSelf);
		Assert.Equal(row.ContractState.Contract.name, phone.calling_contractNameText.text);
		// Closing during the call is refused, so the overlay stays open until the answer arrives.
		phone.TryClosing();
		Assert.True(World.Overlay("Phone").IsOpen());
		Assert.True(World.FramesUntil(() => phone.messageUI.activeSelf));
		// The answer shown is the phone's standard response text.
		Assert.Equal(phone.standardResponse.Value, phone.messageText.text);
		// Once the message shows, closing works, and thirty frames let the overlay close.
		phone.TryClosing();
		World.Frames(30);
		Assert.False(World.Overlay("Phone").IsOpen());

		// A message from the round lands in the inbox and lights the office phone until it is read
		GameEvents.I.onPhoneMessageAvailable?.Invoke(new PhoneMessage(row.ContractState, "Vertraging"));
		var entry = phone.inboxUI.inboxEntryParent.GetChild(0).GetComponent<PhoneInboxEntry>();
		Assert.Equal("Vertraging", entry.titleText.text);
		Assert.True(World.Find<OfficePhoneUI>().activeOnUnreadMessages[0].activeSelf);
		World.Find<OfficePhoneUI>().OpenPhoneInbox();
		Assert.True(phone.inboxUI.gameObject.activeSelf && !phone.inboxUI.noMessagesVisual.activeSelf);
		// Opening the entry shows its text in the message view and turns off the unread light.
		entry.OnClick();
		Assert.Equal("Vertraging", phone.messageText.text);
		Assert.False(World.Find<OfficePhoneUI>().activeOnUnreadMessages[0].activeSelf);
		phone.Close();

		// An announced incident marks its day in the agenda; clicking it shows its e-mail
		var agenda = ScheduleUI.I.scheduleMiddle.GetAgendaHelperRow();
		// Waits up to 60 seconds for an agenda entry whose activator is active, which marks an
		// announced incident's day.
		AgendaHelperEntry marked = null;
		Assert.True(World.FramesUntil(() => (marked = agenda.entryParent.GetComponentsInChildren<AgendaHelperEntry>().FirstOrDefault(e => e.activator.activeSelf)) != null, 60));
		marked.OnClick();
		World.Frames(2);
		Assert.True(World.Overlay("Email").IsOpen());
		// The e-mail shown must match the first incident state that has an announcement e-mail.
		var email = GameState.I.GetIncidentStates().Select(i => i.AnnouncementEmail).First(e => e != null);
		Assert.Equal(email.title, EmailUI.I.titleText.text);
		Assert.Equal(email.message, EmailUI.I.messageText.text);
		// Closes the e-mail overlay directly through navigation.
		GTNavigation.I.CloseOverlay(World.Overlay("Email").definition, false);

		// A capacity request called while a status answer is shown ends the call; the answered status request
		// does not take it over (here the capacity takes longer to come than the status)
		World.EndRound();
		World.StartRound("ScenarioCollection.json", 0, "Beginner");
		ScheduleUI.I.GetContractRow(BuildingMaterial.PrefabWanden, ContractType.Arbeidskracht).RequestStatus();
		Assert.True(World.FramesUntil(() => phone.messageUI.activeSelf));
		// Buys the last listed leverancier, so its row can be scheduled.
		GameInput.I.ConfirmContract(GameInput.I.OpenContractShop(ContractType.Leverancier, BuildingMaterial.PrefabWanden).Last());
		GameInput.I.CloseContractShop();
		var leverancier = ScheduleUI.I.GetContractRow(BuildingMaterial.PrefabWanden, ContractType.Leverancier);
		leverancier.StartScheduling();
		// Scheduling starts a capacity call at once, in place of the shown status message.
		Assert.True(phone.callingUI.activeSelf);
		// The phone closes by itself once the capacity arrives, and day 0's capacity is then
		// revealed.
		Assert.True(World.FramesUntil(() => !World.Overlay("Phone").IsOpen()));
		Assert.True(leverancier.ContractState.IsCapacityRevealed(new Date(0)));
		leverancier.StopScheduling();
		World.EndRound();
	}

	/// <summary>
	/// Buys the last investment inside the shop that opens with the round, then checks the clock,
	/// phase, date and workload displays.
	/// </summary>
	[Fact]
	public void TheInvestmentShopBuysAndTheDisplaysFollowClockAndScore()
	{
		// The shop opens as the round begins
		var shop = InvestmentShop.I;
		// The callback runs while the investment shop is open, before StartRound closes the shop.
		World.StartRound(inTheShop: () =>
		{
			var items = shop.investmentSelectItemsParent.GetComponentsInChildren<InvestmentSelectItem>();
			// There is one select item per scenario investment, and the budget text starts at the
			// coins left.
			Assert.Equal(GameState.I.Scenario.investments.Count, items.Length);
			int coins = GameState.I.InvestmentState.InvestmentCoinsLeft;
			Assert.Equal(coins.ToString(), shop.availableBudgetText.text);
			var item = items.Last();
			// Clicking the last item's private select button opens its detail page; the last
			// investment GameInput lists is taken as the same one.
			Field<Button>(item, "selectButton").onClick.Invoke();
			var investment = GameInput.I.OpenInvestmentShop().Last();
			Assert.True(shop.detailPage.gameObject.activeSelf);
			Assert.Equal(investment.name, Field<TMP_Text>(shop.detailPage, "investmentName").text);
			Assert.True(Field<GameObject>(item, "selectedIndicator").activeSelf);
			// Buying marks the investment as bought, shows both bought markers and lowers the
			// budget text by its cost. For example, 10 coins and a cost of 3 would read 7.
			shop.BuySelectedInvestment();
			Assert.True(GameState.I.InvestmentState.IsInvestmentBought(investment));
			Assert.True(Field<GameObject>(item, "boughtIndicator").activeSelf && Field<GameObject>(shop.detailPage, "boughtBanner").activeSelf);
			Assert.Equal((coins - investment.costs).ToString(), shop.availableBudgetText.text);
		});
		World.Frames(1);

		// Clock, date and score displays
		var clock = World.Find<TimeUI>();
		// The scenario name reads the localized scenario word followed by 1.
		Assert.Equal(clock.scenarioLocalization.Value + " 1", clock.scenarioNameField.text);
		// The startup phase shows until the date reaches day 0, which the test waits up to 60
		// seconds for. One more frame lets the display switch to the build phase.
		Assert.True(clock.startupPhaseObject.activeSelf);
		Assert.True(World.FramesUntil(() => (int)GameClock.I.Date >= 0, 60));
		World.Frames(1);
		Assert.True(clock.buildPhaseObject.activeSelf && !clock.startupPhaseObject.activeSelf);
		// The week header is upper-cased, unlike the date viewer's text.
		Assert.Equal((clock.weekLocalization.Value + " 1").ToUpper(), clock.textFieldsWeek[0].text);
		Assert.Equal("Week 1 - Monday", World.Find<DateViewer>().GetComponent<TMP_Text>().text);
		var icon = World.Find<ScoringUI>().workloadIcon;
		// The workload bar fills by the workload divided by the scenario's fourth threshold,
		// compared to three decimals. For example, a workload of 30 against a threshold of 60
		// fills half the bar.
		Assert.Equal(GameScoring.I.Workload / (float)GameState.I.Scenario.workloadThreshold4, icon.barFills[0].fillAmount, 3);
		// The icon's images take the colour the icon itself reports.
		Assert.Equal(icon.GetColor(), icon.imagesToColor[0].color);
	}
}
