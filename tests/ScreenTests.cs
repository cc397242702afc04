using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GameToolkit.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game screen a scene would hold (not in Program.BuildWorld yet): the planning board, shops, storage, trucks,
/// phone, mail and displays, with the children and prefabs their fields need; blank sprites for missing art.
/// Overlays are made before the world is built (GTNavigation gathers them once), the rest when a test joins.
/// </summary>
static class GameUI
{
	public static GameObject Root;
	public static GTOverlayCanvas ShopCanvas, CardCanvas, PhoneCanvas, EmailCanvas, InvestCanvas;
	public static ScheduleUI Schedule;
	public static StorageUI Storage;
	public static PhoneUI Phone;
	public static InvestmentShop Invest;
	public static TimeUI Clock;
	public static ScoringUI Scoring;
	public static LeverancierStorageUI Leverancier;
	public static OfficePhoneUI OfficePhone;
	static readonly Assembly game = typeof(GameState).Assembly;

	[ModuleInitializer]
	internal static void Build()
	{
		Root = new GameObject("Game UI", typeof(RectTransform));
		Root.SetActive(false);
		ShopCanvas = Overlay("ContractShop");
		CardCanvas = Overlay("ContractCardViewer");
		PhoneCanvas = Overlay("Phone");
		EmailCanvas = Overlay("Email");
		InvestCanvas = Overlay("InvestmentShop");
		foreach (var v in new[] { "contractTypeVariable", "buildingMaterialVariable" })
			ScriptableObject.CreateInstance<GTNavigationIntegerVariable>().variableName = v;
		var contract = ScriptableObject.CreateInstance<GTNavigationObjectVariable>();
		contract.variableName = "contractVariable";
		contract.allowedType = "Contract";
	}

	static GTOverlayCanvas Overlay(string name)
	{
		var definition = ScriptableObject.CreateInstance<GTOverlayDefinition>();
		definition.name = name;
		definition.opensAutomatically = false;
		definition.allowedForAllScreens = true;
		var go = new GameObject(name + " Overlay", typeof(RectTransform), typeof(Canvas));
		go.transform.SetParent(Root.transform);
		var canvas = go.AddComponent<GTOverlayCanvas>();
		canvas.definition = definition;
		return canvas;
	}

	static bool joined;

	public static void Join()
	{
		_ = World.Root;
		if (joined) return;
		joined = true;
		var t = Root.transform;
		if (UnityEngine.Object.FindObjectOfType<GTJuice>() == null) Make<GTJuice>("Juice", t);

		// Styles: a colour and blank sprites per material, an icon per contract type
		var style = Make<GameStyle>("Game Style", t);
		style.contractTypeStyles = Enum.GetValues(typeof(ContractType)).Cast<ContractType>()
			.Select(c => new GameStyle.ContractTypeStyle { contractType = c, generalIcon = Blank(c + " icon") }).ToList();
		style.buildingMaterialStyles = Enum.GetValues(typeof(BuildingMaterial)).Cast<BuildingMaterial>()
			.Select(m => new GameStyle.BuildingMaterialStyle
			{
				buildingMaterial = m, darkColor = new Color(0.1f * (int)m, 0.2f, 0.3f), normalColor = new Color(0.5f, 0.1f * (int)m, 0.6f),
				pattern = Blank(m + " pattern"), truckIcon = Blank(m + " truck")
			}).ToList();

		// Planning board: left rows, middle rows of day entries, right count helpers
		Schedule = Make<ScheduleUI>("Schedule", t, fill: false);
		Schedule.leftPanelWidth = 100; Schedule.rightPanelWidth = 50; Schedule.dayWidth = 40;
		var middle = Schedule.scheduleMiddle = Make<ScheduleMiddleUI>("Middle", Schedule.transform, fill: false);
		middle.scrollRect = Make<ScrollRect>("Scroll", middle.transform);
		middle.scrollCurve = AnimationCurve.Linear(0, 0, 1, 1);
		middle.dayIndicatorsRow = Row<ScheduleRowMiddle, DayIndicator>("Days", middle.transform);
		middle.storageHelperRow = Row<StorageHelper, StorageHelperEntry>("Storage Helper", middle.transform);
		middle.agendaHelperRow = Row<AgendaHelper, AgendaHelperEntry>("Agenda Helper", middle.transform);
		middle.agendaHelperRow.rowEntryPrefab.GetComponent<AgendaHelperEntry>().emailOverlay = EmailCanvas.definition;
		var shopButtonPrefab = Prefab<ContractShopEntry>("Contract Shop Entry");
		Schedule.contractRows = new List<ContractRow>();
		Schedule.middleContractRows = new List<ContractRowMiddle>();
		Schedule.rightContractRows = new List<ContractRowRight>();
		for (int i = 0; i < 9; i++)
		{
			var row = Make<ContractRow>("Row " + i, Schedule.transform, fill: false);
			row.contractShopOverlay = ShopCanvas.definition;
			row.contractCardViewerOverlay = CardCanvas.definition;
			Fill(row);
			Schedule.contractRows.Add(row);
			Schedule.middleContractRows.Add(Row<ContractRowMiddle, ContractRowEntry>("Middle Row " + i, middle.transform));
			Schedule.rightContractRows.Add(Make<ContractRowRight>("Right Row " + i, Schedule.transform));
		}
		Fill(Schedule);

		// The contract shop on its overlay
		var shop = Make<ContractShop>("Shop", ShopCanvas.transform, fill: false);
		shop.shopOverlay = ShopCanvas.definition;
		shop.contractShopEntryPrefab = shopButtonPrefab;
		Fill(shop);
		ShopCanvas.onOpen.AddListener(shop.OnOpen);
		ShopCanvas.onClose.AddListener(shop.OnClose);

		// Storage, trucks, the leveranciers' stock
		Storage = Make<StorageUI>("Storage", t, fill: false);
		var slot = Prefab<StorageSlotUI>("Storage Slot");
		for (int i = 0; i < 3; i++) Make<Image>("Iso " + i, slot.isolatieVisual.transform);
		Storage.storageSlotPrefab = slot.transform.gameObject;
		Fill(Storage);
		var trucks = Make<TrucksUI>("Trucks", t, fill: false);
		trucks.truckPrefab = Prefab<DrivingTruck>("Truck");
		trucks.truckPrefab.alphaCurce = trucks.truckPrefab.positionCurve = AnimationCurve.Linear(0, 0, 1, 1);
		Fill(trucks);
		Leverancier = Make<LeverancierStorageUI>("Leverancier Storage", t);
		Leverancier.materialCountTexts = Enum.GetValues(typeof(BuildingMaterial)).Cast<BuildingMaterial>()
			.ToDictionary(m => m, m => (TMP_Text)Make<TextMeshProUGUI>(m + " count", Leverancier.transform));

		// Phone and mail
		var inbox = Make<PhoneInboxUI>("Inbox", PhoneCanvas.transform, fill: false);
		inbox.inboxEntryPrefab = Prefab<PhoneInboxEntry>("Inbox Entry").gameObject;
		inbox.weekDividerPrefab = Prefab<PhoneWeekDivider>("Week Divider").gameObject;
		Fill(inbox);
		Phone = Make<PhoneUI>("Phone", PhoneCanvas.transform, fill: false);
		Phone.phoneOverlay = PhoneCanvas.definition;
		Phone.inboxUI = inbox;
		Fill(Phone);
		PhoneCanvas.onOpen.AddListener(Phone.OnOpen);
		PhoneCanvas.onClose.AddListener(Phone.OnClose);
		OfficePhone = Make<OfficePhoneUI>("Office Phone", t);
		Make<EmailUI>("Email", EmailCanvas.transform);

		// Investment shop
		Invest = Make<InvestmentShop>("Investments", InvestCanvas.transform, fill: false);
		Invest.shopOverlay = InvestCanvas.definition;
		Invest.overlayCanvas = InvestCanvas;
		Invest.investmentSelectItemPrefab = Prefab<InvestmentSelectItem>("Investment Item");
		Fill(Invest);
		InvestCanvas.onOpen.AddListener(Invest.OnOpen);
		InvestCanvas.onClose.AddListener(Invest.OnClose);

		// Displays
		Clock = Make<TimeUI>("Time", t);
		Make<DateViewer>("Date", t);
		Scoring = Make<ScoringUI>("Scoring", t, fill: false);
		Scoring.juiceDelay = 0;
		Scoring.workloadIcon = Make<WorkloadIcon>("Workload", Scoring.transform, fill: false);
		Scoring.workloadIcon.colors = new List<Color> { new Color(0, 1, 0), new Color(1, 1, 0), new Color(1, 0.5f, 0), Color.red, Color.black };
		Scoring.workloadIcon.thresholds = new[] { "1", "2", "3" }.Select(n => Make<RectTransform>(n, Scoring.transform)).ToArray();
		Fill(Scoring.workloadIcon);
		Fill(Scoring);
		Root.SetActive(true);
	}

	static TRow Row<TRow, TEntry>(string name, Transform parent) where TRow : ScheduleRowMiddle where TEntry : ScheduleRowEntry
	{
		var row = Make<TRow>(name, parent, fill: false);
		row.gameObject.AddComponent<HorizontalLayoutGroup>();
		row.rowEntryPrefab = Prefab<TEntry>(name + " Entry").gameObject;
		row.weekendSpacerPrefab = Prefab<RectTransform>("Weekend Spacer").gameObject;
		Fill(row);
		return row;
	}

	static Sprite Blank(string name)
	{
		var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one / 2);
		sprite.name = name;
		return sprite;
	}

	static GameObject Child(string name, Transform parent)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent);
		return go;
	}

	public static T Prefab<T>(string name) where T : Component
	{
		var go = new GameObject(name, typeof(RectTransform));
		StandInEngine.MarkAsPrefab(go);
		var c = go.GetComponent<T>() ?? go.AddComponent<T>();
		Fill(c);
		return c;
	}

	public static T Make<T>(string name, Transform parent, bool fill = true) where T : Component => (T)Make(typeof(T), name, parent, fill);

	static Component Make(Type type, string name, Transform parent, bool fill = true)
	{
		var go = Child(name, parent);
		if (type.IsAbstract) type = typeof(TextMeshProUGUI);
		var c = go.GetComponent(type) ?? go.AddComponent(type);
		if (fill) Fill(c);
		return c;
	}

	/// <summary>Gives every empty serialized reference of the component a child object, component or asset.</summary>
	static void Fill(Component component)
	{
		for (var type = component.GetType(); type != null && type.Assembly != typeof(MonoBehaviour).Assembly; type = type.BaseType)
		{
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsInitOnly || field.Name == "gameObject") continue;
				var ft = field.FieldType;
				object value = field.GetValue(component);
				if (value != null && !(value is UnityEngine.Object o && o == null) && !(value is IList l && l.Count == 0)) continue;
				if (ft == typeof(GameObject)) value = Child(field.Name, component.transform);
				else if (typeof(Component).IsAssignableFrom(ft))
					value = Make(ft, field.Name, component.transform, ft.Assembly == game);
				else if (typeof(GTNavigationVariableRoot).IsAssignableFrom(ft))
					value = Resources.FindObjectsOfTypeAll<GTNavigationVariableRoot>().FirstOrDefault(v => v.variableName == field.Name);
				else if (typeof(ScriptableObject).IsAssignableFrom(ft) && !ft.IsAbstract)
				{
					var asset = ScriptableObject.CreateInstance(ft);
					asset.name = field.Name;
					value = asset;
				}
				else if (ft == typeof(AnimationCurve)) value = AnimationCurve.Linear(0, 0, 1, 1);
				else if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					// one element: a child object or component
					var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
					var list = (IList)(ft.IsArray ? Array.CreateInstance(et, 1) : Activator.CreateInstance(ft));
					object element = et == typeof(GameObject) ? Child(field.Name, component.transform)
						: typeof(Component).IsAssignableFrom(et) && et != typeof(MonoBehaviour) ? Make(et, field.Name, component.transform, false) : null;
					if (ft.IsArray) list[0] = element; else if (element != null) list.Add(element);
					value = list;
				}
				else continue;
				field.SetValue(component, value);
			}
		}
	}
}

public class ScreenTests
{
	static void StartRound()
	{
		GameUI.Join();
		RoundTests.Start();
		World.Frames(1);
	}

	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

	[Fact]
	public void ThePlanningBoardShowsTheRoundTheShopChoosesAContractAndThePlusMinusButtonsPlan()
	{
		StartRound();
		var schedule = GameUI.Schedule;
		var days = schedule.scheduleMiddle.GetDayIndicatorsRow();
		var deadline = (DayIndicator)days.GetEntry(GameState.I.ScenarioCollection.deadline);
		Assert.True(deadline.deadline.activeSelf);
		Assert.Equal("W2", deadline.weekText.text);
		Assert.Null(days.GetEntry(new Date(GameClock.I.TotalBuildDays)));

		// The leverancier row for walls: no contract yet, coloured by its material
		var row = schedule.GetContractRow(BuildingMaterial.PrefabWanden, ContractType.Leverancier);
		Assert.True(row.noContractState.activeSelf);
		Assert.Equal(GameStyle.I.GetSettings(BuildingMaterial.PrefabWanden).darkColor, row.contractTypeText.color);
		Assert.Same(GameStyle.I.GetSettings(ContractType.Leverancier).generalIcon, row.contractTypeImage.sprite);

		// The shop lists the leveranciers for walls, least reliable first; choosing confirms and closes it
		row.OpenContractShop();
		Assert.True(GameUI.ShopCanvas.IsOpen());
		var first = ContractShop.I.GetFirstEntry();
		Assert.Equal("Prefab Zuid", Field<TMP_Text>(first, "contractName").text);
		Assert.Equal(2, ContractShop.I.contractShopEntriesParent.childCount);
		first.GetChooseButton().onClick.Invoke();
		World.Frames(30);
		Assert.False(GameUI.ShopCanvas.IsOpen());
		Assert.Equal("Prefab Zuid", GameState.I.GetContractState(ContractType.Leverancier, BuildingMaterial.PrefabWanden).Contract.name);
		Assert.Equal("Prefab Zuid", row.contractButtonText.text);
		Assert.True(row.hasContractState.activeSelf);

		// Scheduling reveals the capacity (the phone calls meanwhile); + and - change the plan
		row.StartScheduling();
		Assert.True(row.schedulingButtons.activeSelf);
		Assert.False(row.contractShopButton.interactable);
		var state = row.ContractState;
		var monday = new Date(0);
		Assert.True(World.FramesUntil(() => state.IsCapacityRevealed(monday)));
		var entry = schedule.GetContractRowMiddle(BuildingMaterial.PrefabWanden, ContractType.Leverancier).GetContractRowEntry(monday);
		Assert.True(entry.capacityObject.activeSelf && entry.editObject.activeSelf);
		Assert.Equal(state.GetCapacityAt(monday).ToString(), entry.capacityText.text);
		entry.IncreaseScheduled();
		entry.IncreaseScheduled();
		entry.DecreaseScheduled();
		Assert.Equal(1, state.GetScheduleAt(monday));
		Assert.Equal("1", entry.scheduledText.text);
		Assert.True(entry.scheduledVisual.activeSelf && entry.minusButton.activeSelf);
		Assert.Equal("1", schedule.GetContractRowRight(BuildingMaterial.PrefabWanden, ContractType.Leverancier).materialCountText.text);
		row.StopScheduling();
		Assert.False(entry.editObject.activeSelf);
		Assert.True(row.contractShopButton.interactable && row.normalButtons.activeSelf);
	}

	static ContractState Plan(BuildingMaterial material, ContractType type, int amount, params int[] days)
	{
		GameInput.I.ConfirmContract(GameInput.I.OpenContractShop(type, material).Last());
		GameInput.I.CloseContractShop();
		var state = GameState.I.GetContractState(type, material);
		GameInput.I.StartScheduling(state);
		foreach (var d in days) Assert.Equal(GameInput.ChangeScheduleResult.SUCCESS, GameInput.I.ChangeSchedule(state, new Date(d), amount));
		GameInput.I.StopScheduling(state);
		return state;
	}

	[Fact]
	public void StorageTrucksAndTheLeveranciersStockFollowTheDeliveries()
	{
		StartRound();
		Plan(BuildingMaterial.PrefabWanden, ContractType.Leverancier, 4, 0);
		Plan(BuildingMaterial.PrefabWanden, ContractType.Transporteur, 4, 0);
		var slots = GameUI.Storage.storageSlotsParent.GetComponentsInChildren<StorageSlotUI>(true);
		Assert.Equal(GameState.I.Scenario.storageCapacity, slots.Length);
		Assert.True(slots.All(s => !s.quantityContainer.activeSelf));
		Assert.Equal(5, slots.Count(s => !s.fullStoragePenaltyVisual.activeSelf));

		bool At(int day, GameClock.DayPart part) => World.FramesUntil(() => GameClock.I.Date == new Date(day)
			&& GameClock.I.CurrentDayPart == part, 60);
		var stock = GameUI.Leverancier.materialCountTexts[BuildingMaterial.PrefabWanden];
		Assert.True(At(0, GameClock.DayPart.AFTERNOON));
		Assert.True(World.FramesUntil(() => stock.text == "4"));
		Assert.Equal(GameClock.DayPart.AFTERNOON, GameClock.I.CurrentDayPart);
		Assert.True(At(0, GameClock.DayPart.EVENING));
		World.Frames(20);
		Assert.Equal("0", stock.text);
		var truck = TrucksUI.I.trucksParent.GetComponentInChildren<DrivingTruck>();
		Assert.Equal("2", truck.itemsCountText.text);
		Assert.Same(GameStyle.I.GetSettings(BuildingMaterial.PrefabWanden).truckIcon, truck.truckImage.sprite);
		int before = World.Log.Count;
		Assert.True(At(1, GameClock.DayPart.MORNING));
		World.Frames(2);
		// The trucks brought what the storage holds, before the morning checks it
		lock (World.Log) Assert.DoesNotContain(World.Log.Skip(before), l => l.Contains("Expected delivery not received"));
		for (int i = 0; i < slots.Length; i++)
		{
			var content = GameState.I.StorageState.GetSlot(i);
			Assert.Equal(content.quantity.ToString(), slots[i].quantityText.text);
			Assert.Equal(content.quantity > 0, slots[i].prefabWandenVisual.activeSelf);
		}
	}

	[Fact]
	public void ThePhoneCallsAndKeepsMessagesAndTheAgendaOpensTheEmail()
	{
		StartRound();
		var phone = GameUI.Phone;
		var row = GameUI.Schedule.GetContractRow(BuildingMaterial.PrefabWanden, ContractType.Arbeidskracht);
		row.RequestStatus();
		Assert.True(GameUI.PhoneCanvas.IsOpen() && phone.callingUI.activeSelf && !phone.messageUI.activeSelf);
		Assert.Equal(row.ContractState.Contract.name, phone.calling_contractNameText.text);
		phone.TryClosing();
		Assert.True(GameUI.PhoneCanvas.IsOpen());
		Assert.True(World.FramesUntil(() => phone.messageUI.activeSelf));
		Assert.Equal(phone.standardResponse.Value, phone.messageText.text);
		phone.TryClosing();
		World.Frames(30);
		Assert.False(GameUI.PhoneCanvas.IsOpen());

		// A message from the round lands in the inbox and lights the office phone until it is read
		GameEvents.I.onPhoneMessageAvailable?.Invoke(new PhoneMessage(row.ContractState, "Vertraging"));
		var entry = phone.inboxUI.inboxEntryParent.GetChild(0).GetComponent<PhoneInboxEntry>();
		Assert.Equal("Vertraging", entry.titleText.text);
		Assert.True(GameUI.OfficePhone.activeOnUnreadMessages[0].activeSelf);
		GameUI.OfficePhone.OpenPhoneInbox();
		Assert.True(phone.inboxUI.gameObject.activeSelf && !phone.inboxUI.noMessagesVisual.activeSelf);
		entry.OnClick();
		Assert.Equal("Vertraging", phone.messageText.text);
		Assert.False(GameUI.OfficePhone.activeOnUnreadMessages[0].activeSelf);
		phone.Close();

		// An announced incident marks its day in the agenda; clicking it shows its e-mail
		var agenda = GameUI.Schedule.scheduleMiddle.GetAgendaHelperRow();
		AgendaHelperEntry marked = null;
		Assert.True(World.FramesUntil(() => (marked = agenda.entryParent.GetComponentsInChildren<AgendaHelperEntry>().FirstOrDefault(e => e.activator.activeSelf)) != null, 60));
		marked.OnClick();
		World.Frames(2);
		Assert.True(GameUI.EmailCanvas.IsOpen());
		var email = GameState.I.GetIncidentStates().Select(i => i.AnnouncementEmail).First(e => e != null);
		Assert.Equal(email.title, EmailUI.I.titleText.text);
		Assert.Equal(email.message, EmailUI.I.messageText.text);
		GTNavigation.I.CloseOverlay(GameUI.EmailCanvas.definition, false);
	}

	[Fact]
	public void TheInvestmentShopBuysAndTheDisplaysFollowClockAndScore()
	{
		StartRound();
		var shop = GameUI.Invest;
		GTNavigation.I.ShowOverlay(shop.shopOverlay);
		World.Frames(2);
		var items = shop.investmentSelectItemsParent.GetComponentsInChildren<InvestmentSelectItem>();
		Assert.Equal(GameState.I.Scenario.investments.Count, items.Length);
		int coins = GameState.I.InvestmentState.InvestmentCoinsLeft;
		Assert.Equal(coins.ToString(), shop.availableBudgetText.text);
		var item = items.Last();
		Field<Button>(item, "selectButton").onClick.Invoke();
		var investment = GameInput.I.OpenInvestmentShop().Last();
		Assert.True(shop.detailPage.gameObject.activeSelf);
		Assert.Equal(investment.name, Field<TMP_Text>(shop.detailPage, "investmentName").text);
		Assert.True(Field<GameObject>(item, "selectedIndicator").activeSelf);
		shop.BuySelectedInvestment();
		Assert.True(GameState.I.InvestmentState.IsInvestmentBought(investment));
		Assert.True(Field<GameObject>(item, "boughtIndicator").activeSelf && Field<GameObject>(shop.detailPage, "boughtBanner").activeSelf);
		Assert.Equal((coins - investment.costs).ToString(), shop.availableBudgetText.text);
		GTNavigation.I.CloseOverlay(shop.shopOverlay, false);

		// Clock, date and score displays
		var clock = GameUI.Clock;
		Assert.Equal(clock.scenarioLocalization.Value + " 1", clock.scenarioNameField.text);
		Assert.True(clock.startupPhaseObject.activeSelf);
		Assert.True(World.FramesUntil(() => (int)GameClock.I.Date >= 0, 60));
		World.Frames(1);
		Assert.True(clock.buildPhaseObject.activeSelf && !clock.startupPhaseObject.activeSelf);
		Assert.Equal((clock.weekLocalization.Value + " 1").ToUpper(), clock.textFieldsWeek[0].text);
		Assert.Equal("Week 1 - Monday", GameUI.Root.GetComponentInChildren<DateViewer>().GetComponent<TMP_Text>().text);
		var icon = GameUI.Scoring.workloadIcon;
		Assert.Equal(GameScoring.I.Workload / (float)GameState.I.Scenario.workloadThreshold4, icon.barFills[0].fillAmount, 3);
		Assert.Equal(icon.GetColor(), icon.imagesToColor[0].color);
	}
}
