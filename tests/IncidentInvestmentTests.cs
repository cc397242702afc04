/*
 * Drives a scenario through the game's singletons and checks several things: when incidents
 * happen, how they change schedules, storage and scoring, which e-mails they send, and how
 * investments are bought and sold. Each test calls Start first. Start hooks one shared e-mail list
 * for the whole process, loads the scenario file or an edited temporary copy, starts the round and
 * empties the list, so assertions see only e-mails from that round. Until advances frames to a
 * given day's midday. The small helpers look up contract states, incident states, investments and
 * insulation KPIs from the running GameState. Because all this state is static and shared, nothing
 * may be read before Start has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Incidents (announced, started, ended, mailed on their days, with their effects on schedules, storage and
/// scoring), e-mails, and investments bought and sold through GameInput, on the shipped TestScenario.json
/// (a changed copy where a test needs other incident data).
/// </summary>
public class IncidentInvestmentTests
{
	/// <summary>
	/// Collects every e-mail the game raises. It is shared by all tests and emptied at the end of
	/// each Start.
	/// </summary>
	static readonly List<Email> Emails = new List<Email>();
	/// <summary>
	/// Guards the subscription so the handler is added only once, although Start runs in every
	/// test; adding it again would record each e-mail twice.
	/// </summary>
	static bool listening;

	// Loads TestScenario.json (or a copy changed by 'change') and starts its scenario from the menu.
	static void Start(Action<JObject> change = null)
	{
		// The value is unused; it is read before GameEvents.I and World.StartRound are used.
		var root = World.Root;
		if (!listening) GameEvents.I.onEmailAvailable += Emails.Add;
		listening = true;
		string file = "TestScenario.json";
		// With an edit, the shipped file is parsed, changed in memory and written to a temporary
		// file with a new GUID in its name, so the shipped asset is left unchanged and no two runs
		// share a copy.
		if (change != null)
		{
			var json = JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, file)));
			change(json);
			file = Path.Combine(Path.GetTempPath(), "incidents-" + Guid.NewGuid().ToString("N") + ".json");
			File.WriteAllText(file, json.ToString());
		}
		World.StartRound(file);
		// Cleared after StartRound, so e-mails raised while a round starts are dropped and each
		// test's expected list starts from that round.
		Emails.Clear();
	}

	// Runs the clock to the afternoon of the given day (that morning's tasks and the evening tasks before it done).
	static void Until(int day) => Assert.True(World.FramesUntil(() => (int)GameClock.I.Date >= day && GameClock.I.IsMiddayAnnounced, 30));

	/// <summary>
	/// These helpers read the live GameState and GameScoring, so they only work after Start.
	/// Incident and Investment throw if the ID is absent, because First has no fallback. Kpi always
	/// reads the insulation scoring.
	/// </summary>
	static ContractState Of(ContractType type, BuildingMaterial material) => GameState.I.GetContractState(type, material);
	static IncidentState Incident(string id) => GameState.I.GetIncidentStates().First(s => s.Incident.ID == id);
	static Investment Investment(string id) => GameState.I.Scenario.investments.First(i => i.ID == id);
	static int Kpi(KPI kpi) => GameScoring.I.GetScoringForMaterial(BuildingMaterial.Isolatie).GetKPI(kpi);
	/// <summary>
	/// Finds the road-closure incident in the first scenario of the raw JSON, which the theory
	/// edits before the round loads it.
	/// </summary>
	static JToken Weg(JObject json) => json["scenarios"][0]["incidents"].First(i => (string)i["ID"] == "INC_WEG");

	[Fact]
	public void AShippedScenariosIncidentsAreAnnouncedStartChangeDeliveriesEndAndSendTheirEmails()
	{
		Start();
		Assert.Equal(new[] { "INC_OPSLAG" }, GameState.I.GetIncidentStates().Select(s => s.Incident.ID)); // the one that always happens
		Until(0);
		var transport = Of(ContractType.Transporteur, BuildingMaterial.Isolatie);
		var leverancier = Of(ContractType.Leverancier, BuildingMaterial.PrefabWanden);
		// Four units on day 2 for both contracts. The machine incident's dates come from the day
		// of the fourth unit, so they are read only after these orders.
		GameInput.I.ChangeSchedule(transport, new Date(2), 4);
		GameInput.I.ChangeSchedule(leverancier, new Date(2), 4);
		var machine = Incident("INC_MACHINE"); // dynamic: the day of the 4th unit, ending one day later
		Assert.Equal((2, 3), ((int)machine.StartDate, (int)machine.EndDate));
		GameInput.I.RequestStatus(transport, out string message);
		Assert.Equal("", message); // not yet active

		// By day 2 the incidents have acted: the transport's 4 units became 2 on day 2 plus 2 on
		// day 3, and the leverancier's 4 became 2.
		Until(2);
		Assert.Equal(2, transport.GetScheduleAt(new Date(2)));
		Assert.Equal(2, transport.GetScheduleAt(new Date(3)));
		Assert.Equal(2, leverancier.GetScheduleAt(new Date(2)));
		GameInput.I.RequestStatus(transport, out message);
		Assert.Equal("De weg is dicht, we staan stil.", message);

		// 32 units of Gevelstenen are put in storage so that blocking slots 6 and 7 on day 5 has
		// material to destroy; 8 of them are counted as destroyed. The e-mail below names these
		// slots 7 and 8, numbering from one.
		GameState.I.StorageState.Add(BuildingMaterial.Gevelstenen, 32);
		Until(5);
		Assert.True(GameState.I.StorageState.GetSlot(6).isBlocked && GameState.I.StorageState.GetSlot(7).isBlocked);
		Assert.Equal(8, GameState.I.StorageState.GetDestroyedMaterials(BuildingMaterial.Gevelstenen));
		Until(7);
		Assert.False(GameState.I.StorageState.GetSlot(6).isBlocked);
		Assert.Equal(IncidentStatus.Ended, machine.Status);

		// Each e-mail is reduced to its day number and title, so this checks which e-mails were
		// sent and in what order, from the announcement on day 1 to the storage release on day 7.
		Assert.Equal(new[] { "1 Wegafsluiting", "2 Weg afgesloten", "2 Machine kapot", "3 Kraan op de bouwplaats", "4 Weg weer open", "5 Opslag bezet", "7 Opslag vrij" },
			Emails.Select(e => (int)e.date + " " + e.title));
		// Templated text is filled in: the date becomes a weekday with a week number, and the
		// delayed share becomes a percentage.
		Assert.Equal("Op Wednesday, week 1 is de weg afgesloten. 50% van de isolatie komt een dag later.", Emails[0].message);
		Assert.Equal("Transport Smit", Emails[0].sender);
		Assert.Equal("Vanaf Monday, week 2 staat er een kraan op 2 opslagplaatsen (7 en 8).", Emails[3].message);

		// The agenda marks the day after the road closure ended; clicking it shows the end e-mail sent that day.
		var weg = Incident("INC_WEG");
		var agenda = ScheduleUI.I.scheduleMiddle.GetAgendaHelperRow();
		((AgendaHelperEntry)agenda.GetEntry(weg.EndDate + 1)).OnClick();
		// Two frames let the e-mail overlay open before its title is read. It is closed afterwards
		// so later tests do not start with it open.
		World.Frames(2);
		Assert.Equal("Weg weer open", EmailUI.I.titleText.text);
		GTNavigation.I.CloseOverlay(World.Overlay("Email").definition, false);
	}

	[Theory]
	[InlineData(IncidentType.NoDelivery, 2, 2, KPI.NotDelivered, 4)]
	[InlineData(IncidentType.DelayedDelivery, 2, 6, KPI.DeliveredLate, 2)]
	[InlineData(IncidentType.EarlyDelivery, 6, 2, KPI.DeliveredEarly, 2)]
	public void AnIncidentMovesOrCutsHalfTheDeliveriesAndCountsThem(IncidentType type, int onStart, int onEnd, KPI kpi, int counted)
	{
		// Changes the road closure's type and turns on its scoring effect, so one incident
		// definition covers all three cases.
		Start(json => { Weg(json)["incidentType"] = type.ToString(); Weg(json)["hasEffectOnScoring"] = true; });
		Until(0);
		var transport = Of(ContractType.Transporteur, BuildingMaterial.Isolatie);
		// Four units on days 2 and 3 give each case a clear trace. NoDelivery cuts both days to 2
		// and counts 2+2=4. DelayedDelivery moves 2 from day 2 to day 3 (2 and 6) and counts 2.
		// EarlyDelivery pulls 2 from day 3 onto day 2 (6 and 2) and counts 2.
		GameInput.I.ChangeSchedule(transport, new Date(2), 4);
		GameInput.I.ChangeSchedule(transport, new Date(3), 4);
		// KPIs are read before day 2, so the difference counts only what the incident did.
		int before = Kpi(kpi), rides = Kpi(KPI.Rides);

		Until(2);
		Assert.Equal(onStart, transport.GetScheduleAt(new Date(2)));
		Assert.Equal(onEnd, transport.GetScheduleAt(new Date(3)));
		Assert.Equal(counted, Kpi(kpi) - before);
		Assert.Equal(rides, Kpi(KPI.Rides)); // 4 and 2 units both take one truck: no ride is cancelled
	}

	[Fact]
	public void KetensamenwerkingSkipsItsIncidentRevealsCapacityPlansProductionAndLowersRegellast()
	{
		Start();
		// Bought before day 0, before the round's first day runs.
		Assert.Equal(InvestmentState.BuyInvestmentResult.Success, GameInput.I.BuyInvestment(Investment("I_KETEN")));
		Until(0);
		var transport = Of(ContractType.Transporteur, BuildingMaterial.Isolatie);
		var leverancier = Of(ContractType.Leverancier, BuildingMaterial.Isolatie);
		Assert.True(leverancier.IsCapacityRevealed(new Date(1, Weekday.Monday)));
		Assert.False(Of(ContractType.Leverancier, BuildingMaterial.PrefabWanden).IsCapacityRevealed(new Date(1, Weekday.Monday)));

		int workload = Kpi(KPI.Workload);
		// Ordering transport also plans the leverancier's production for the same day, as the
		// assertion two lines down shows.
		Assert.Equal(GameInput.ChangeScheduleResult.SUCCESS, GameInput.I.ChangeSchedule(transport, new Date(2), 4));
		Assert.Equal(2 + 2 - 1, Kpi(KPI.Workload) - workload); // 2 days ahead, reliability 3, minus the reduction
		Assert.Equal(4, leverancier.GetScheduleAt(new Date(2)));
		// Eight units on day 1 exceed the leverancier's capacity, so the order is refused and day
		// 1 still holds 4.
		Assert.Equal(GameInput.ChangeScheduleResult.NOT_ENOUGH_CAPACITY_AT_LEVERANCIER, GameInput.I.ChangeSchedule(transport, new Date(1), 8));
		Assert.Equal(4, transport.GetScheduleAt(new Date(1)));
		GameInput.I.ChangeSchedule(transport, new Date(3), 4);

		// By day 3 the road incident has reached EndEmailSent and day 2 still has its 4 units. The
		// only e-mail from the carrier is the detour message of day 2, with none about a closure.
		Until(3);
		Assert.Equal(4, transport.GetScheduleAt(new Date(2)));
		Assert.Equal(IncidentStatus.EndEmailSent, Incident("INC_WEG").Status);
		Assert.Equal(new[] { "2 Omleiding geregeld: Dankzij het ketenoverleg rijden we om: de isolatie komt op tijd." },
			Emails.Where(e => e.sender == "Transport Smit").Select(e => (int)e.date + " " + e.title + ": " + e.message));

		// Today's transport called off after the production: what the leverancier made goes with the next one, which
		// it does not make again
		GameInput.I.ChangeSchedule(transport, new Date(4), 2);
		GameInput.I.ChangeSchedule(transport, new Date(3), 0);
		Assert.Equal(0, leverancier.GetScheduleAt(new Date(4)));
	}

	[Fact]
	public void TheShopBuysWithinTheBudgetAndAnInvestmentsEffectStandsOnceWhileOwned()
	{
		Start();
		// Opening the shop lists three investments and pauses the clock; CloseInvestmentShop at
		// the end resumes it.
		Assert.Equal(new[] { "I_INFO", "I_HELP", "I_KETEN" }, GameInput.I.OpenInvestmentShop().Select(i => i.ID));
		Assert.True(GameClock.I.IsPaused);
		var state = GameState.I.InvestmentState;
		var staff = Of(ContractType.Arbeidskracht, BuildingMaterial.Isolatie);

		// Coin trace: I_HELP and I_KETEN together use the whole budget (0 left), so I_INFO fails
		// for funds. Selling I_KETEN gives back 2 and selling I_HELP 1 more, for 3 in all.
		Assert.Equal(InvestmentState.BuyInvestmentResult.Success, GameInput.I.BuyInvestment(Investment("I_HELP")));
		Assert.Equal(3, staff.FreeStatusUpdatesLeft);
		// A second purchase of an owned investment is refused, so its effect is not applied twice.
		Assert.Equal(InvestmentState.BuyInvestmentResult.AlreadyBought, GameInput.I.BuyInvestment(Investment("I_HELP")));
		Assert.Equal(InvestmentState.BuyInvestmentResult.Success, GameInput.I.BuyInvestment(Investment("I_KETEN")));
		Assert.Equal(InvestmentState.BuyInvestmentResult.InsufficientFunds, GameInput.I.BuyInvestment(Investment("I_INFO")));
		Assert.Equal(0, state.InvestmentCoinsLeft);
		Assert.False(state.IsInvestmentBought(Investment("I_INFO")));
		Assert.Equal(InvestmentState.SellInvestmentResult.Success, GameInput.I.SellInvestment(Investment("I_KETEN")));
		Assert.Equal(InvestmentState.SellInvestmentResult.NotYetBought, GameInput.I.SellInvestment(Investment("I_KETEN")));
		Assert.Equal(2, state.InvestmentCoinsLeft);

		// Sold, the helpdesk's free status updates are gone; bought again, they stand once.
		Assert.Equal(InvestmentState.SellInvestmentResult.Success, GameInput.I.SellInvestment(Investment("I_HELP")));
		Assert.Equal(3, state.InvestmentCoinsLeft);
		Assert.Equal(0, staff.FreeStatusUpdatesLeft);
		lock (World.Log) Assert.Contains("Log: OnInvestmentSold: " + Investment("I_HELP").name, World.Log);
		Assert.Equal(InvestmentState.BuyInvestmentResult.Success, GameInput.I.BuyInvestment(Investment("I_HELP")));
		Assert.Equal(3, staff.FreeStatusUpdatesLeft);
		// The workload is read just before the status request, to show that a free update adds
		// nothing to it.
		int workload = Kpi(KPI.Workload);
		GameInput.I.RequestStatus(staff, out _);
		Assert.Equal(workload, Kpi(KPI.Workload)); // a free status update

		// A state made from the scenario alone buys and sells its investments as well.
		var fromScenario = new InvestmentState(GameState.I.Scenario);
		Assert.Equal(InvestmentState.BuyInvestmentResult.Success, fromScenario.BuyInvestment(Investment("I_KETEN")));
		Assert.Equal(InvestmentState.SellInvestmentResult.Success, fromScenario.SellInvestment(Investment("I_KETEN")));
		Assert.Equal(3, fromScenario.InvestmentCoinsLeft);

		GameInput.I.CloseInvestmentShop();
		Assert.False(GameClock.I.IsPaused);
	}

	[Fact]
	public void InformatieBronAnnouncesItsIncidentAtOnceAndOnlyOnce()
	{
		Start();
		// Buying I_INFO announces the storage incident at once, before day 0 has run.
		Assert.Equal(InvestmentState.BuyInvestmentResult.Success, GameInput.I.BuyInvestment(Investment("I_INFO")));
		Assert.Equal(IncidentStatus.Announced, Incident("INC_OPSLAG").Status);
		Until(4);
		// Just one e-mail from the Uitvoerder: it carries day -5, and no second copy follows by
		// day 4.
		Assert.Equal(new[] { "-5 Kraan op de bouwplaats" }, Emails.Where(e => e.sender == "Uitvoerder").Select(e => (int)e.date + " " + e.title));
	}

	[Fact]
	public void AnEmailWhoseMessageIsEmptyIsNotSent()
	{
		Start();
		int before;
		// The log length is noted first, so the assertion only looks at lines written by this
		// send.
		lock (World.Log) before = World.Log.Count;
		// The message holds only a placeholder. Once filled in from the incident it is empty, so
		// Send logs a line and delivers nothing.
		new Email { title = "Leeg", message = "{contractName}" }.Prepare(Incident("INC_OPSLAG")).Send();
		Assert.Empty(Emails);
		lock (World.Log) Assert.Contains("Log: Email not sent because message was empty.", World.Log.Skip(before));
	}
}
