using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A round of TestScenario.json: the clock, contracts, scheduling, the day's work, production and transport,
/// scoring and the round's end, through GameInput and the clock as the main scene runs them.
/// </summary>
public class RoundTests
{
	static readonly BuildingMaterial PW = BuildingMaterial.PrefabWanden, ISO = BuildingMaterial.Isolatie, GEV = BuildingMaterial.Gevelstenen;

	// Starts scenario 0 of a collection (the test collection) from the menu behind the licence gate.
	internal static void Start(string file = "TestScenario.json", string difficulty = "Makkelijk") => World.StartRound(file, 0, difficulty);

	// Chooses the most reliable leverancier and transporteur as the contract shop lists them, and plans the deliveries.
	static void Plan(BuildingMaterial material, params (int day, int amount)[] deliveries)
	{
		foreach (var type in new[] { ContractType.Leverancier, ContractType.Transporteur })
		{
			GameInput.I.ConfirmContract(GameInput.I.OpenContractShop(type, material).Last());
			GameInput.I.CloseContractShop();
			var contractState = GameState.I.GetContractState(type, material);
			GameInput.I.StartScheduling(contractState);
			foreach (var (day, amount) in deliveries)
				Assert.Equal(GameInput.ChangeScheduleResult.SUCCESS, GameInput.I.ChangeSchedule(contractState, new Date(day), amount));
			GameInput.I.StopScheduling(contractState);
		}
	}

	static RoundStats RunToRoundEnd()
	{
		RoundStats stats = null;
		GameEvents.RoundEnded onEnded = s => stats = s;
		GameEvents.I.onRoundEnded += onEnded;
		Assert.True(World.FramesUntil(() => stats != null, 30));
		GameEvents.I.onRoundEnded -= onEnded;
		return stats;
	}

	[Fact]
	public void ARoundWithContractsChosenAndDeliveriesPlannedCompletesTheBuilding()
	{
		Start();
		// Each day's deliveries are built the next morning: walls on days 1-4, insulation 3-6, facade 5-8.
		// Insulation stays off Wednesday (day 2), when the road closure halves its transport.
		Plan(PW, (0, 2), (1, 2), (2, 2), (3, 2));
		Plan(ISO, (1, 4), (4, 4));
		Plan(GEV, (4, 4), (6, 4));
		Assert.Equal(2, GameState.I.Prediction.GetDayPrediction(new Date(1)).BuildingState.PrefabWandenPlaced);

		var stats = RunToRoundEnd();

		// Complete at Thursday midday of the last week, a day before the deadline.
		Assert.Equal(new Date(1, Weekday.Thursday), GameClock.I.Date);
		Assert.True(GameClock.I.IsPaused);
		Assert.True(stats.isBuildingComplete);
		Assert.Equal(0, stats.missingMaterials);
		Assert.Equal((int)new Date(1, Weekday.Thursday) - (int)ScenarioImporter.I.ScenarioCollection.deadline, stats.daysOverDeadline);
		// Teams: 8 units each at 200/150/180; transport planned days ahead: 8 rides at 75; production 8 x 100/60/70.
		Assert.Equal(4240, stats.KPIStats[KPI.StaffCost].score);
		Assert.Equal(5000 - 4240, stats.KPIStats[KPI.StaffCost].budgetDifference);
		Assert.Equal(8, stats.KPIStats[KPI.Rides].score);
		Assert.Equal(600, stats.KPIStats[KPI.TransportCost].score);
		Assert.Equal(new[] { 800, 480, 560 }, new[] { PW, ISO, GEV }.Select(m => GameScoring.I.GetScoringForMaterial(m).productionCost));
		// Regellast: 6 contracts confirmed (2 each) and 16 plan changes more days ahead (1 + 5 - reliability).
		Assert.Equal(12 + 8 * 2 + 8 * 3, stats.KPIStats[KPI.Workload].score);
		Assert.Contains("Log: OnRoundEnded: building complete is True", World.Log);
	}

	[Fact]
	public void MissingContractsAreEnforcedAndARoundWithoutDeliveriesEndsWithMissingMaterials()
	{
		Start();
		List<Contract> enforced = null;
		var messages = new List<PhoneMessage>();
		GameEvents.I.onContractsEnforced += contracts => enforced = contracts;
		GameEvents.I.onPhoneMessageAvailable += messages.Add;
		Assert.Null(GameState.I.GetContractState(ContractType.Leverancier, PW));

		Assert.True(World.FramesUntil(() => GameClock.I.InBuildPhase()));
		// The first contract the shop lists for every material and type.
		Assert.Equal(6, enforced.Count);
		Assert.Equal("L_PW_2", GameState.I.GetContractState(ContractType.Leverancier, PW).Contract.ID);
		Assert.Equal("T_GEV", GameState.I.GetContractState(ContractType.Transporteur, GEV).Contract.ID);
		Assert.Equal(12, GameScoring.I.Workload);

		var stats = RunToRoundEnd();
		Assert.Equal(new Date(1, Weekday.Friday), GameClock.I.Date);
		Assert.False(stats.isBuildingComplete);
		Assert.Equal(24, stats.missingMaterials);
		Assert.Equal((int)GameClock.I.Date - (int)ScenarioImporter.I.ScenarioCollection.deadline, stats.daysOverDeadline);
		// The teams are paid for the days they were planned, and call when there is nothing to build with.
		Assert.Equal(4240, stats.KPIStats[KPI.StaffCost].score);
		Assert.Contains(messages, m => m.contractState.Contract.ID == "A_PW" && m.message == "building_noMaterialInStorage");
	}

	[Fact]
	public void TheClockRunsDayPartsAndWeeksAndHonoursPausesAndWorkload()
	{
		Start();
		var collection = ScenarioImporter.I.ScenarioCollection;
		Assert.Equal(new Date(-collection.startupWeeks, Weekday.Monday), GameClock.I.Date);
		Assert.Equal(GameState.I.Scenario.startupWeeksTimeScale, GameClock.I.TimeScale);

		var events = new List<string>();
		GameEvents.I.onMorningStarted += d => events.Add("morning " + d);
		GameEvents.I.onMiddayStarted += d => events.Add("midday " + d);
		GameEvents.I.onEveningStarted += d => events.Add("evening " + d);
		GameEvents.I.onDayEnded += d => events.Add("end " + d);
		GameEvents.I.onWeekEnded += w => events.Add("week end " + w);
		GameEvents.I.onWeekStarted += w => events.Add("week " + w);
		GameEvents.I.onExecutionPhaseStarted += () => events.Add("execution");
		Assert.True(World.FramesUntil(() => events.Contains("end -1-Monday")));
		Assert.Equal(new[] { "morning -1-Monday", "midday -1-Monday", "evening -1-Monday", "end -1-Monday" }, events);

		// A pause request stops the day until it is withdrawn.
		var requester = World.Root.transform;
		GameClock.I.RequestPause(requester);
		float progress = GameClock.I.DayProgress;
		World.Frames(10);
		Assert.Equal(progress, GameClock.I.DayProgress);
		GameClock.I.RemovePauseRequest(requester);
		World.Frames(1);
		Assert.True(GameClock.I.DayProgress > progress);

		// The contract shop opened and closed in the startup weeks leaves their speed.
		ScheduleUI.I.GetContractRow(PW, ContractType.Leverancier).OpenContractShop();
		World.Frames(2);
		GTNavigation.I.CloseOverlay(World.Overlay("ContractShop").definition, false);
		World.Frames(2);
		Assert.Equal(GameState.I.Scenario.startupWeeksTimeScale, GameClock.I.TimeScale);

		// Workload asked for in the startup weeks slows the clock from the execution phase on.
		GameInput.I.StartWorkload();
		Assert.Equal(GameState.I.Scenario.startupWeeksTimeScale, GameClock.I.TimeScale);
		events.Clear();
		Assert.True(World.FramesUntil(() => GameClock.I.InBuildPhase()));
		Assert.Equal(new[] { "end -1-Friday", "week end -1", "week 0", "execution" }, events.SkipWhile(e => e != "end -1-Friday").Take(4));
		Assert.Equal(collection.workloadTimeScale, GameClock.I.TimeScale);
		GameInput.I.StopWorkload();
		Assert.Equal(1f, GameClock.I.TimeScale);

		// The next-day jump, from each part of the day, runs the parts of the day still to come once, in order:
		// at Monday's start (still the evening before), in the morning, the afternoon and the evening.
		events.Clear();
		GameClock.I.StartNextDay();
		Assert.True(World.FramesUntil(() => GameClock.I.CurrentDayPart == GameClock.DayPart.MORNING));
		GameClock.I.StartNextDay();
		Assert.True(World.FramesUntil(() => GameClock.I.CurrentDayPart == GameClock.DayPart.AFTERNOON));
		GameClock.I.StartNextDay();
		Assert.True(World.FramesUntil(() => GameClock.I.IsEveningAnnounced));
		GameClock.I.StartNextDay();
		Assert.True(World.FramesUntil(() => events.Contains("end 0-Friday")));
		var days = Enumerable.Range(0, 5).Select(d => new Date(d).ToString());
		Assert.Equal(days.SelectMany(d => new[] { "morning " + d, "midday " + d, "evening " + d, "end " + d }), events.Take(20));
	}

	[Fact]
	public void RoundsOfOtherCollectionsAfterAnEndedRoundRunWithoutErrors()
	{
		Start();
		int before;
		lock (World.Log) before = World.Log.Count;
		RunToRoundEnd();

		// 20 build days after 10: the ended round's forecast no longer follows the schedule of day 12.
		Start("ScenarioCollection.json", "Beginner");
		GameInput.I.ConfirmContract(GameInput.I.OpenContractShop(ContractType.Leverancier, PW).Last());
		GameInput.I.CloseContractShop();
		GameInput.I.ChangeSchedule(GameState.I.GetContractState(ContractType.Leverancier, PW), new Date(12), 1);
		World.EndRound();

		// 15 build days after 20.
		Start("TutorialScenario.json", "Uitleg");
		World.Frames(30);
		World.EndRound();
		lock (World.Log) Assert.DoesNotContain(World.Log.Skip(before), l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}

	[Fact]
	public void ChangeScheduleReportsCapacityAndAddsRegellastByDaysAhead()
	{
		Start();
		Assert.True(World.FramesUntil(() => GameClock.I.InBuildPhase()));
		var leverancier = GameState.I.GetContractState(ContractType.Leverancier, PW); // enforced: Prefab Zuid, reliability 2
		int reliabilityLast = 5 - leverancier.Contract.reliability;
		var regellast = ScenarioImporter.I.ScenarioCollection.regellastConfig;

		int before = GameScoring.I.Workload;
		Assert.Equal(GameInput.ChangeScheduleResult.SUCCESS, GameInput.I.ChangeSchedule(leverancier, new Date(1), 2));
		Assert.Equal(before + regellast.plan1DayAhead + reliabilityLast, GameScoring.I.Workload);
		before = GameScoring.I.Workload;
		GameInput.I.ChangeSchedule(leverancier, new Date(2), 2);
		Assert.Equal(before + regellast.plan2DaysAhead + reliabilityLast, GameScoring.I.Workload);
		before = GameScoring.I.Workload;
		GameInput.I.ChangeSchedule(leverancier, new Date(4), 2);
		Assert.Equal(before + regellast.planMoreDaysAhead + reliabilityLast, GameScoring.I.Workload);
		before = GameScoring.I.Workload;
		GameInput.I.ChangeSchedule(leverancier, new Date(4), 1);
		Assert.Equal(before, GameScoring.I.Workload);

		// Over capacity: reported, and planned all the same.
		Assert.Equal(GameInput.ChangeScheduleResult.NOT_ENOUGH_CAPACITY, GameInput.I.ChangeSchedule(leverancier, new Date(1), 3));
		Assert.Equal(3, leverancier.GetScheduleAt(new Date(1)));
	}

	[Fact]
	public void ATransportIntoAFullStorageIsSentBackAndReported()
	{
		Start();
		Assert.Contains("Added 16 PrefabWanden to storage", World.Console("addstorage prefabWanden 16"));
		Plan(PW, (0, 3));
		var transporteur = GameState.I.GetContractState(ContractType.Transporteur, PW);
		var messages = new List<PhoneMessage>();
		GameEvents.I.onPhoneMessageAvailable += messages.Add;

		// Predicted once the day's work is done: all 3 come back, 2 slots short (the storage helper shows -2).
		Assert.True(World.FramesUntil(() => (int)GameClock.I.Date == 0 && GameClock.I.IsMiddayAnnounced));
		var prediction = GameState.I.Prediction.GetDayPrediction(new Date(0));
		Assert.Equal(3, prediction.GetTransportResult(PW).errorStorageFull);
		var helper = ScheduleUI.I.scheduleMiddle.storageHelperRow.GetStorageHelperEntry(new Date(0));
		Assert.Equal("-2", helper.countText.text);
		Assert.True(helper.errorIcon.activeSelf);

		Assert.True(World.FramesUntil(() => GameClock.I.IsEveningAnnounced));
		var result = GameState.I.LastTransportResult[(int)PW];
		Assert.Equal((0, 3, 2, 2), (result.transported, result.errorStorageFull, result.scheduledVehicles, result.returnedVehicles));
		Assert.Equal(3, GameState.I.LeverancierStorageState.GetStored(PW));
		Assert.Equal(3, transporteur.GetUnsuccessfulScheduleAt(new Date(0)));
		Assert.Contains(messages, m => m.contractState == transporteur && m.message == "transport_storageFull");
		// 2 rides planned days ahead (75) and 2 rides back at the 1-day-ahead price (150).
		Assert.Equal(2 * 75 + 2 * 150, GameScoring.I.TransportCost);
		Assert.Equal(4, GameScoring.I.Rides);
	}

	[Fact]
	public void CapacityIsRevealedWhileSchedulingAndByKetensamenwerking()
	{
		Start();
		var loading = new List<ContractState>();
		var stopped = new List<ContractState>();
		GameEvents.I.onStartLoadingCapacity += loading.Add;
		GameEvents.I.onStopRevealingCapacity += stopped.Add;

		GameInput.I.ConfirmContract(GameInput.I.OpenContractShop(ContractType.Leverancier, PW).Last());
		GameInput.I.CloseContractShop();
		var leverancier = GameState.I.GetContractState(ContractType.Leverancier, PW);
		Assert.False(leverancier.IsCapacityRevealed(new Date(0)));
		GameInput.I.StartScheduling(leverancier);
		// One week ahead at most: week 0 is revealed after the waiting time, then the reveal stops by itself.
		Assert.True(World.FramesUntil(() => stopped.Contains(leverancier)));
		Assert.True(leverancier.IsCapacityRevealed(new Date(0, Weekday.Friday)));
		Assert.False(leverancier.IsCapacityRevealed(new Date(1, Weekday.Monday)));
		Assert.Single(loading);
		GameInput.I.StopScheduling(leverancier);

		// Ketensamenwerking for insulation reveals its chain a week ahead of the current week.
		GameInput.I.ConfirmContract(GameInput.I.OpenContractShop(ContractType.Transporteur, ISO).Last());
		GameInput.I.CloseContractShop();
		var transporteur = GameState.I.GetContractState(ContractType.Transporteur, ISO);
		var keten = GameState.I.Scenario.investments.Single(i => i.investmentType == InvestmentType.Ketensamenwerking);
		Assert.Equal(InvestmentState.BuyInvestmentResult.Success, GameInput.I.BuyInvestment(keten));
		Assert.True(transporteur.IsCapacityRevealed(new Date(0, Weekday.Friday)));
		Assert.False(transporteur.IsCapacityRevealed(new Date(1, Weekday.Monday)));
	}
}
