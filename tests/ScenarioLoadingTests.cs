/*
 * Loads scenario collection files from StreamingAssets through ScenarioImporter and checks the
 * loaded objects, the log lines and the popups each load produces. Load records the log length
 * first, waits for the load's callback and returns only the lines added after that point. Variant
 * writes a changed copy of TestScenario.json; the facts that use it delete the copy and close
 * popups in finally, so a failing assert leaves neither behind. PopupTexts flattens each popup
 * window's text so that a title key and a message can be matched. The last fact builds Incident
 * objects in memory to test IncidentWillAlwaysHappen directly.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Scenario collections: the shipped files loaded through ScenarioImporter (references resolved, validated), the
/// validator's findings, the popups of the failure paths, and the rule the informatiebron check rests on.
/// </summary>
public class ScenarioLoadingTests
{
	// Loads a collection as the scenario selector does; returns the log lines it wrote. A file already loaded is
	// not read again, so another one is loaded first then.
	static string Load(string fileName)
	{
		// Popups left from earlier facts are closed here so that PopupTexts counts only those from
		// this load.
		World.Frames(1);
		ClosePopups();
		// This recursion goes at most one level deep. For example, if TestScenario.json is already
		// loaded, TutorialScenario.json is loaded in between, and since that name is not the
		// loaded one, the inner call does not recurse again.
		if (ScenarioImporter.I.LoadedScenarioCollectionFileName == fileName)
			Load(fileName == "TestScenario.json" ? "TutorialScenario.json" : "TestScenario.json");
		int before;
		// The log count is read under a lock on World.Log, like every other read of the log here.
		lock (World.Log) before = World.Log.Count;
		bool loaded = false;
		// The callback is expected even when loading fails, which the faulty-file facts depend on.
		ScenarioImporter.I.LoadScenarioCollection(fileName, () => loaded = true);
		Assert.True(World.FramesUntil(() => loaded));
		// Only the lines added since the count was taken are returned, joined with newlines for
		// substring checks.
		lock (World.Log) return string.Join("\n", World.Log.GetRange(before, World.Log.Count - before));
	}

	// A copy of TestScenario.json with a change, written beside the shipped files.
	static string Variant(string name, Action<JObject> change)
	{
		// The shipped file is read fresh on every call, so one variant never builds on another.
		var json = JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "TestScenario.json")));
		change(json);
		// The copy is written under its own name so that the importer finds it by that name;
		// callers delete it afterwards.
		File.WriteAllText(Path.Combine(Application.streamingAssetsPath, name), json.ToString());
		return name;
	}

	/// <summary>
	/// Each window's TMP_Text texts are joined into one string per popup, and the title key comes
	/// first, as the StartsWith checks expect.
	/// </summary>
	static string[] PopupTexts() => World.Root.GetComponentsInChildren<GTPopupWindow>()
		.Select(w => string.Join("\n", w.GetComponentsInChildren<TMP_Text>().Select(t => t.text))).ToArray();

	/// <summary>
	/// Windows are closed from the last child back until no popup is active.
	/// </summary>
	static void ClosePopups()
	{
		while (GTPopup.IsPopupActive()) World.Root.GetComponentsInChildren<GTPopupWindow>().Last().OnBackgroundPress();
	}

	[Theory]
	[InlineData("TestScenario.json")]
	[InlineData("ScenarioCollection.json")]
	[InlineData("TutorialScenario.json")]
	public void AShippedCollectionLoadsWithItsReferencesResolved(string fileName)
	{
		string log = Load(fileName);
		Assert.DoesNotContain("validating", log);
		Assert.DoesNotContain("Exception", log);
		Assert.False(GTPopup.IsPopupActive());

		var collection = ScenarioImporter.I.ScenarioCollection;
		Assert.Equal(fileName, ScenarioImporter.I.LoadedScenarioCollectionFileName);
		// The deadline must equal the Date built from deadlineWeek and deadlineDay, with the day
		// cast to Weekday.
		Assert.Equal(new Date(collection.deadlineWeek, (Weekday)collection.deadlineDay), collection.deadline);
		foreach (var scenario in collection.scenarios)
		{
			// Each list of IDs must match the resolved objects in the same order.
			Assert.Equal(scenario.arbeidskrachtIsolatieID, scenario.arbeidskrachtIsolatieContract.ID);
			Assert.Equal(ContractType.Arbeidskracht, scenario.arbeidskrachtIsolatieContract.contractType);
			Assert.Equal(scenario.leverancierIDs, scenario.leverancierContracten.Select(c => c.ID));
			Assert.Equal(scenario.transporteurIDs, scenario.transporteurContracten.Select(c => c.ID));
			Assert.All(scenario.transporteurContracten, c => Assert.Equal(ContractType.Transporteur, c.contractType));
			// A null investmentIDs list counts as empty.
			Assert.Equal(scenario.investmentIDs ?? new System.Collections.Generic.List<string>(), scenario.investments.Select(i => i.ID));
			// An incident's resolved contracts must follow the arbeidskracht, leverancier and
			// transporteur ID lists in that order, with null lists counting as empty.
			Assert.All(scenario.incidents, i => Assert.Equal(
				(i.arbeidskrachtContractIDs ?? new()).Concat(i.leverancierContractIDs ?? new()).Concat(i.transporteurContractIDs ?? new()),
				i.contracts.Select(c => c.ID)));
			Assert.All(scenario.investments.Where(i => i.investmentType == InvestmentType.InformatieBron),
				i => Assert.Equal(i.incidentsAnnouncedImmediatelyIDs, i.incidentsAnnouncedImmediately.Select(inc => inc.ID)));
		}
	}

	[Fact]
	public void StartScenarioHandsTheChosenScenarioAndDifficultyToTheSimulation()
	{
		Load("TestScenario.json");
		var collection = ScenarioImporter.I.ScenarioCollection;
		// The difficulty is chosen by name; in this file "Moeilijk" is the second entry of
		// difficulties.
		ScenarioImporter.I.StartScenario(0, "Moeilijk");
		World.Frames(2);

		Assert.Same(collection, GameState.I.ScenarioCollection);
		Assert.Same(collection.scenarios[0], GameState.I.Scenario);
		Assert.Same(collection.scenarios[0].difficulties[1], GameState.I.Difficulty);
		// The clock starts at the start of the startup weeks, so its week is the negative of
		// startupWeeks.
		Assert.Equal(-collection.startupWeeks, GameClock.I.Date.Week);
	}

	[Theory]
	[InlineData("missing", "errorTitle", "Failed to load scenario collection: couldn't read file")]
	[InlineData("unknownLeverancier", "confirmTitle", "The error message was: Unknown leverancier with ID 'L_NONE' in scenario 'Testproject'")]
	[InlineData("unknownArbeidskracht", "confirmTitle", "The error message was: Unknown arbeidskracht with ID 'A_NONE' referenced in incident 'Wegafsluiting'")]
	[InlineData("smallStorage", "warningTitle", "ERROR: Incident 'Opslag geblokkeerd' in scenario 1: 'Testproject' is trying to block storage slots outside of the storage capacity")]
	public void AFaultyFileGivesItsPopupAndStillCallsBack(string fault, string title, string message)
	{
		// The missing case points at a file that is never written; each other case writes a
		// variant with one change.
		string file = fault == "missing" ? "NoSuchScenario.json" : Variant("Faulty" + fault + ".json", json =>
		{
			var scenario = json["scenarios"][0];
			if (fault == "unknownLeverancier") ((JArray)scenario["leverancierIDs"]).Add("L_NONE");
			if (fault == "unknownArbeidskracht") scenario["incidents"][0]["arbeidskrachtContractIDs"] = new JArray("A_NONE");
			// A capacity of 7 puts the blocked-storage incident's slots outside the storage
			// capacity, which gives the warning.
			if (fault == "smallStorage") scenario["storageCapacity"] = 7;
		});
		try
		{
			Load(file);
			var popup = Assert.Single(PopupTexts());
			Assert.StartsWith(title, popup);
			Assert.Contains(message, popup);
			// Only the confirm-title faults are loaded a second time.
			if (title != "confirmTitle") return;
			// A file that failed is not taken as loaded: loaded again, it is read again
			ClosePopups();
			bool loaded = false;
			// The importer is called directly rather than through Load. If the failed file were
			// kept as loaded, the read would be skipped, no popup would appear, and the
			// single-popup check would fail.
			ScenarioImporter.I.LoadScenarioCollection(file, () => loaded = true);
			Assert.True(World.FramesUntil(() => loaded));
			Assert.Contains(message, Assert.Single(PopupTexts()));
		}
		finally
		{
			ClosePopups();
			// The variant file is deleted even when an assert fails.
			File.Delete(Path.Combine(Application.streamingAssetsPath, file));
		}
	}

	[Fact]
	public void TheValidatorReportsEachFindingWithItsLevel()
	{
		string file = Variant("Unchecked.json", json =>
		{
			var scenario = (JObject)json["scenarios"][0];
			// With only these two leveranciers, at least one building material has no leverancier.
			scenario["leverancierIDs"] = new JArray("L_PW_1", "L_ISO");
			json["transporteurs"][0]["transportCost1DayAhead"] = 0;
			// A capacity list of [0] and an empty list give the two too-low-capacity warnings.
			json["arbeidskrachten"][2]["capacityPerDay"] = new JArray(0);
			// An end day of 1 puts the end before the start on day 3 of the same week.
			scenario["incidents"][0]["endDate"]["day"] = 1;
			// Clearing the contract type on this incident's dynamic start date gives both of its
			// findings.
			scenario["incidents"][2]["startDate"]["contractType"] = null;
			json["transporteurs"][1]["capacityPerDay"] = new JArray();
			// The clone has no endDate, which gives the missing end date error and makes its
			// immediate announcement not guaranteed.
			var open = (JObject)scenario["incidents"][1].DeepClone();
			open["ID"] = "INC_OPEN";
			open["name"] = "Open einde";
			open.Remove("endDate");
			((JArray)scenario["incidents"]).Add(open);
			json["investments"][0]["incidentsAnnouncedImmediatelyIDs"] = new JArray("INC_WEG", "INC_OPSLAG", "INC_OPEN");
			// The second scenario has an empty name, no incidents and investments disabled while
			// it still lists one, which gives the last three findings.
			var second = (JObject)scenario.DeepClone();
			second["investmentsEnabled"] = false;
			second["incidents"] = new JArray();
			second["investmentIDs"] = new JArray("I_HELP");
			second["name"] = "";
			((JArray)json["scenarios"]).Add(second);
		});
		try
		{
			string log = Load(file);
			string popup = Assert.Single(PopupTexts());
			Assert.True(popup.StartsWith("warningTitle"), popup);
			// Each finding is checked twice: in the log with the file name and in the popup with
			// only the level.
			foreach (var (level, finding) in new[]
			{
				("ERROR", "Not all building materials have a leverancier available in scenario Testproject"),
				("WARNING", "Transporteur Transport Visser in scenario 1: 'Testproject' has no costs for transport 1 day ahead."),
				("WARNING", "The arbeidskracht for gevelstenen in scenario 1: 'Testproject' has a too low total capacity to complete the build"),
				("WARNING", "Transporteur Transport Smit in scenario 1: 'Testproject' has a too low total capacity to complete the build"),
				("ERROR", "Incident 'Open einde' in scenario 1: 'Testproject' does not have an end date"),
				("ERROR", "The incident 'Open einde' is configured to be announced immediately when investing in Bouwnieuwsbrief. However, it isn't guaranteed"),
				("ERROR", "Incident 'Wegafsluiting' in scenario 1: 'Testproject' ends before it is started: starts in week 1, day 3 and ends in week 1, day 2"),
				("ERROR", "Incident 'Machine kapot' in scenario 1: 'Testproject' has dynamic start date, but no contract type selected."),
				("WARNING", "Incident 'Machine kapot' in scenario 1: 'Testproject' has dynamic start and end dates but their contract type is not the same"),
				("ERROR", "The incident 'Wegafsluiting' is configured to be announced immediately when investing in Bouwnieuwsbrief. However, it isn't guaranteed"),
				("WARNING", "Scenario 2 does not have a name"),
				("WARNING", "There are no incidents defined for scenario "),
				("NOTICE", "Investments are disabled in scenario 2: '', but there are some investments configured."),
			})
			{
				Assert.Contains($"{level} validating {file}: {finding}", log);
				Assert.Contains($"{level}: {finding}", popup);
			}
			Assert.DoesNotContain("announced immediately when investing in Bouwnieuwsbrief. However, it doesn't have", log);
			// The blocked-storage incident is also listed for immediate announcement but gets no
			// finding, because it always happens, as asserted below.
			Assert.DoesNotContain("Opslag geblokkeerd' is configured", log);
		}
		finally
		{
			ClosePopups();
			File.Delete(Path.Combine(Application.streamingAssetsPath, file));
		}
	}

	[Fact]
	public void AnIncidentAlwaysHappensOnlyWhenNoChoiceOfContractsOrInvestmentAvoidsIt()
	{
		Load("TestScenario.json");
		var scenario = ScenarioImporter.I.ScenarioCollection.scenarios[0];
		// The local On builds an incident on fixed days 1 to 2 of week 0. It sorts each contract
		// into its typed list with OfType and keeps all of them in contracts; skippable sets
		// skippedIfKetensamenwerkingInvestment.
		Incident On(bool skippable, params Contract[] contracts) => new Incident
		{
			incidentType = IncidentType.NoDelivery,
			startDate = new IncidentDate { week = 0, day = 1 },
			endDate = new IncidentDate { week = 0, day = 2 },
			skippedIfKetensamenwerkingInvestment = skippable,
			arbeidskrachtContracts = contracts.OfType<ArbeidskrachtContract>().ToList(),
			leverancierContracts = contracts.OfType<LeverancierContract>().ToList(),
			transporteurContracts = contracts.OfType<TransporteurContract>().ToList(),
			contracts = contracts.ToList(),
		};
		// This array holds every PrefabWanden leverancier of the scenario.
		var pw = scenario.leverancierContracten.Where(l => l.buildingMaterial == BuildingMaterial.PrefabWanden).ToArray();
		var isolatieTransport = scenario.transporteurContracten.Single(t => t.buildingMaterial == BuildingMaterial.Isolatie);

		Assert.True(scenario.IncidentWillAlwaysHappen(scenario.incidents.Single(i => i.incidentType == IncidentType.BlockedStorage)));
		// Being skippable does not by itself make an incident on this contract avoidable.
		Assert.True(scenario.IncidentWillAlwaysHappen(On(true, scenario.arbeidskrachtGevelstenenContract)));
		// An incident on every PrefabWanden leverancier cannot be avoided, but one on pw[1] alone
		// can be, by choosing another leverancier.
		Assert.True(scenario.IncidentWillAlwaysHappen(On(false, pw)));
		Assert.False(scenario.IncidentWillAlwaysHappen(On(false, pw[1])));
		// The isolatie transporteur is the only one for that material, so an incident on it cannot
		// be avoided unless it is skippable.
		Assert.True(scenario.IncidentWillAlwaysHappen(On(false, isolatieTransport)));
		// ketensamenwerking for isolatie can be bought in this scenario
		Assert.False(scenario.IncidentWillAlwaysHappen(On(true, isolatieTransport)));
		// With a dynamic start date, the same incident on all PrefabWanden leveranciers no longer
		// counts as always happening.
		var dynamic = On(false, pw);
		dynamic.startDate = new IncidentDate { isDynamic = true, contractType = ContractType.Leverancier, buildingMaterial = BuildingMaterial.PrefabWanden, iteration = 2 };
		Assert.False(scenario.IncidentWillAlwaysHappen(dynamic));
	}
}
