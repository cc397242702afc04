// The start: does Unity's part when it loads the game's main scene (Unity is not rebuilt here).
// It creates the scene's objects and the assets they reference, gives them the values set in the editor,
// activates them (Awake on all), then runs frames and hands each line typed on standard input to the console.
// Setting: LICENCE_API_URL (or the first argument) points LicenceManager at the licence server, e.g. the
// stand-in in stubs/LicenceServer on http://127.0.0.1:5080/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameToolkit.Localization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The builders share a few helpers: Make adds a named child object holding a component under a
/// parent, Prefab makes an unparented object passed to StandInEngine.MarkAsPrefab, Child adds a
/// named RectTransform child, Asset and Variable create ScriptableObjects, and Fill gives a
/// component whatever serialized references are still empty. Later builders look up components and
/// definitions that earlier ones made, so the order of calls in BuildWorld matters.
/// </summary>
public static class Program
{
	/// <summary>
	/// Main passes this step of about 0.0333 s to every RunFrame and sleeps (int)(0.0333 * 1000) =
	/// 33 ms after it, so game time moves by a fixed step however long a frame's work takes.
	/// </summary>
	public const float FrameTime = 1f / 30f;

	// One GameObject per scene singleton, with the components it holds in the scene.
	static readonly Type[][] sceneObjects =
	{
		new[] { typeof(GTInitialize) },
		new[] { typeof(GameEvents) },
		new[] { typeof(GameClock) },
		new[] { typeof(GameState) },
		new[] { typeof(GameScoring) },
		new[] { typeof(GameInput) },
		new[] { typeof(GameSimulation) },
		new[] { typeof(GameLocalization) },
		new[] { typeof(ScenarioImporter) },
		new[] { typeof(GTCommands) },
		new[] { typeof(GTNavigation) },
		new[] { typeof(GTPopup) },
		new[] { typeof(LicenceManager) },
		new[] { typeof(ScenarioSelectorUI), typeof(GTScreenCanvas) },
		new[] { typeof(GameConsoleCommands) },
		new[] { typeof(GameEventLogger) },
		new[] { typeof(GTDebug), typeof(GTFileBugReportSender) },
		new[] { typeof(GTScreenRecord) },
		new[] { typeof(GTSettings), typeof(GTPerformance), typeof(GTGeneralSettings) },
		new[] { typeof(GTJuice) },
		new[] { typeof(GTCanvasEffects) },
		new[] { typeof(Camera), typeof(GTPostProcessing) },
		new[] { typeof(VibrationManager) },
	};

	/// <summary>
	/// Fill and CreateReferencedAssets walk base types only while they come from this assembly, so
	/// fields declared by MonoBehaviour and by library classes are never touched.
	/// </summary>
	static readonly Assembly game = typeof(GameState).Assembly;

	/// <summary>
	/// Builds the main scene: every object is created under an inactive root before any Awake, as Unity does,
	/// then the root is activated.
	/// </summary>
	public static GameObject BuildWorld(string licenceApiUrl)
	{
		var root = new GameObject("Main Scene");
		// Unity runs Awake only on active objects, so with the root inactive the AddComponent
		// calls below run no Awake, and every value set before activation is already in place when
		// Awake runs.
		root.SetActive(false);

		foreach (var components in sceneObjects)
		{
			// The object takes its first component's type name, so the object holding both
			// ScenarioSelectorUI and GTScreenCanvas is called "ScenarioSelectorUI".
			var gameObject = new GameObject(components[0].Name);
			gameObject.transform.SetParent(root.transform);
			foreach (var type in components)
			{
				// Assets are made just after each AddComponent; because Variable reuses a
				// navigation variable found by name, two components whose fields share a name end
				// up with one shared asset.
				CreateReferencedAssets(gameObject.AddComponent(type));
			}
		}

		// BuildGameScreen looks up the ScenarioStarter that BuildMenu adds, and BuildTutorial
		// needs the overlays and the BasicUI definition that both of them create, so these four
		// calls must keep this order.
		BuildMenu(root);
		BuildGameScreen(root);
		BuildToolkit(root);
		BuildTutorial(root);
		// A second pass for the components the builders added; fields they already set are
		// skipped, because CreateReferencedAssets fills only null or destroyed references.
		foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true)) CreateReferencedAssets(component);

		// Every story script holds at least one piece; the pieces are told by one character.
		var character = Asset<GTStoryCharacterDefinition>("character");
		character.characterSprite = Blank("character");
		// FindObjectsOfTypeAll returns every loaded script asset, both the tutorial's and any that
		// CreateReferencedAssets made for a component field.
		foreach (var script in Resources.FindObjectsOfTypeAll<GTStoryScriptDefinition>())
		{
			script.storyPieces = script.storyPieces ?? new List<GTStoryPieceDefinition>();
			// A script left empty gets one new piece named after it, so a script named X gets the
			// piece X_1.
			if (script.storyPieces.Count == 0) script.storyPieces.Add(Asset<GTStoryPieceDefinition>(script.name + "_1"));
			foreach (var piece in script.storyPieces)
			{
				// A piece held by several scripts, such as the tutorial's deadline piece, is
				// simply set again to the same values.
				piece.character = character;
				piece.arguments = new string[0];
			}
		}

		// The popup window prefab, with its title and text, and the base it is placed on.
		var popup = root.GetComponentInChildren<GTPopup>(true);
		popup.popupBase = popup.transform;
		var window = new GameObject("Popup Window", typeof(RectTransform));
		// The window is not parented under the root, so the pass over root.GetComponentsInChildren
		// never reaches it, and its fields are set here by hand.
		StandInEngine.MarkAsPrefab(window);
		popup.popupWindowPrefab = window.AddComponent<GTPopupWindow>();
		var form = popup.popupWindowPrefab.form = window.AddComponent<GTForm>();
		popup.popupWindowPrefab.typeIcon = window.AddComponent<Image>();
		// Child parents the title under the window object, so it belongs to the window rather than
		// to the scene.
		form.titleText = Child<TextMeshProUGUI>(window, "Title");
		var text = new GameObject("Text", typeof(RectTransform));
		StandInEngine.MarkAsPrefab(text);
		form.plainTextPrefab = text.AddComponent<TextMeshProUGUI>();

		// Values set in the editor.
		JsonUtility.FromJsonOverwrite("{\"morningTime\":0.25,\"middayTime\":0.5,\"eveningTime\":0.75}", GameClockOf(root));
		// Every lookup here passes includeInactive = true; the root is still inactive at this
		// point, and without that flag GetComponentInChildren would return null.
		var licenceManager = root.GetComponentInChildren<LicenceManager>(true);
		licenceManager.apiUrl = licenceApiUrl;
		licenceManager.trackOfflineTime = true;
		var performance = root.GetComponentInChildren<GTPerformance>(true);
		// Both curves run from time 0 to totalTransitionDuration as the field holds it before
		// Awake: the time scale falls from 1 to 0.25 and the fps modifier from 60 to 10.
		performance.timeScaleCurve = AnimationCurve.Linear(0, 1, performance.totalTransitionDuration, 0.25f);
		performance.fpsModifierCurve = AnimationCurve.Linear(0, 60, performance.totalTransitionDuration, 10);
		root.GetComponentInChildren<VibrationManager>(true).useFallback = true;
		// Tagging the camera "MainCamera" lets Camera.main find it.
		root.GetComponentInChildren<Camera>(true).tag = "MainCamera";
		var postProcessing = root.GetComponentInChildren<GTPostProcessing>(true);
		// The three frame textures match the screen size at build time and carry a 24-bit depth
		// buffer.
		postProcessing.currentFrame = new RenderTexture(Screen.width, Screen.height, 24);
		postProcessing.previousFrame = new RenderTexture(Screen.width, Screen.height, 24);
		postProcessing.renderFrame = new RenderTexture(Screen.width, Screen.height, 24);
		postProcessing.postProcessingMaterial = new Material(Shader.Find("Juice"));
		postProcessing.copyMaterial = new Material(Shader.Find("Copy"));

		// Activation runs Awake (and OnEnable) on every component under the root, all of which now
		// hold the values set above.
		root.SetActive(true);
		return root;
	}

	/// <summary>
	/// includeInactive is needed because JsonUtility writes the clock's values before the root is
	/// activated.
	/// </summary>
	static GameClock GameClockOf(GameObject root) => root.GetComponentInChildren<GameClock>(true);

	/// <summary>
	/// The menu: the scenario selector (the navigation's start screen) with the language switch, the difficulty
	/// overlay, the licence info overlay, the loading screen, the BasicUI screen whose opening starts the chosen round
	/// (only with an active licence), the round stats overlay and the story overlay.
	/// </summary>
	static void BuildMenu(GameObject root)
	{
		var selector = root.GetComponentInChildren<ScenarioSelectorUI>(true);
		// Relies on the navigation's startScreen already holding a definition; otherwise
		// menuScreen is null and the list calls below throw.
		var menuScreen = root.GetComponentInChildren<GTScreenCanvas>(true).definition = root.GetComponentInChildren<GTNavigation>(true).startScreen;

		// Child creates the BasicUI screen directly under the root.
		var basicUI = Child<GTScreenCanvas>(root, "BasicUI Screen");
		basicUI.definition = Asset<GTScreenDefinition>("BasicUI");
		var starter = basicUI.gameObject.AddComponent<ScenarioStarter>();
		starter.scenarioIndexVariable = selector.scenarioIndexVariable;
		// Variable returns the object already registered under "difficultyVariable" if one exists,
		// so the starter and any other field with that name read one shared value.
		starter.difficultyVariable = Variable<GTNavigationStringVariable>("difficultyVariable");
		// Opening the BasicUI screen calls StartScenario; this listener is added before the
		// investment one in BuildGameScreen and so runs first on each opening.
		basicUI.definition.onOpen.AddListener(starter.StartScenario);
		// Each screen lists the other as incoming, so navigation can go from the menu to BasicUI
		// and back.
		basicUI.definition.incomingScreens.Add(menuScreen);
		menuScreen.incomingScreens.Add(basicUI.definition);
		var licenceGate = Asset<GTNavigationBoolCondition>("licenceActiveCondition");
		// The selector and the gate's condition hold one shared bool variable, so what the
		// selector writes to it decides whether BasicUI may open.
		licenceGate.variable1 = selector.licenceActive = Variable<GTNavigationBoolVariable>("licenceActive");
		basicUI.definition.screenConditions.Add(licenceGate);

		var buttonPrefab = new GameObject("Difficulty Button", typeof(RectTransform));
		StandInEngine.MarkAsPrefab(buttonPrefab);
		var button = buttonPrefab.AddComponent<DifficultyButton>();
		button.button = buttonPrefab.AddComponent<Button>();
		button.buttonText = buttonPrefab.AddComponent<TextMeshProUGUI>();

		var difficultyCanvas = Child<GTOverlayCanvas>(root, "DifficultySelector Overlay");
		var difficulty = difficultyCanvas.gameObject.AddComponent<DifficultySelector>();
		// The overlay canvas and the selector share one definition, so when the selector opens its
		// difficultySelectorOverlay, this canvas and its DifficultySelector respond.
		difficulty.difficultyOverlay = difficultyCanvas.definition = selector.difficultySelectorOverlay;
		difficulty.difficultyOverlay.opensAutomatically = false;
		difficulty.difficultyButtonPrefab = buttonPrefab;
		// One RectTransform is both the parent of the spawned buttons and the panel.
		difficulty.buttonParent = difficulty.panel = Child<RectTransform>(difficultyCanvas.gameObject, "Buttons");
		difficulty.basicUIScreen = basicUI.definition;
		difficulty.scenarioIndexVariable = selector.scenarioIndexVariable;
		// The selector writes the same variable that ScenarioStarter reads when BasicUI opens.
		difficulty.difficultyVariable = starter.difficultyVariable;
		// OnOpens runs each time the canvas opens, which happens only on request because
		// opensAutomatically is false.
		difficultyCanvas.onOpen.AddListener(difficulty.OnOpens);
		menuScreen.allowedOverlays.Add(difficulty.difficultyOverlay);

		// The licence info screen, opened by the menu's licence button.
		var licenceCanvas = Child<GTOverlayCanvas>(root, "LicenceInfo Overlay");
		licenceCanvas.definition = selector.licenceInfoOverlay;
		// Like the difficulty overlay, it opens only on request and is allowed only on the menu
		// screen.
		licenceCanvas.definition.opensAutomatically = false;
		menuScreen.allowedOverlays.Add(licenceCanvas.definition);

		// The language switch: one option per language, each named in its own language.
		var english = new Language("English", "en");
		// The localization settings' language list gains English before the dropdown texts are
		// built from it.
		LocalizationSettings.Instance.AvailableLanguages.Add(english);
		var languages = Asset<LocalizedText>("languages");
		// Each language's entry is its own Name; for English the value stored under English is
		// "English".
		foreach (var language in LocalizationSettings.Instance.AvailableLanguages) languages.SetLocaleValue(language, language.Name);
		var dropdown = Child<Dropdown>(selector.gameObject, "Language Dropdown");
		// LocalizationDropdown keeps its text in a private field, so reflection sets m_Languages
		// on the new component before the root's activation runs its Awake.
		typeof(LocalizationDropdown).GetField("m_Languages", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dropdown.gameObject.AddComponent<LocalizationDropdown>(), languages);

		Child<LoadingUI>(root, "Loading UI").loadingScreen = Child<RectTransform>(root, "Loading Screen").gameObject;

		// The round stats: one column of the KPI table per KPI.
		var statsCanvas = Child<GTOverlayCanvas>(root, "RoundStats Overlay");
		var stats = statsCanvas.gameObject.AddComponent<RoundStatsUI>();
		statsCanvas.definition = Asset<GTOverlayDefinition>("RoundStats");
		// The stats overlay neither opens on its own nor can be closed by the player.
		statsCanvas.definition.opensAutomatically = statsCanvas.definition.canBeClosedByUser = false;
		stats.roundStatsVariable = Variable<GTNavigationObjectVariable>("roundStatsVariable");
		// allowedType is the type name as a string, "RoundStats".
		stats.roundStatsVariable.allowedType = nameof(RoundStats);
		stats.resultText = Child<TextMeshProUGUI>(statsCanvas.gameObject, "Result").gameObject.AddComponent<LocalizedTextBehaviour>();
		stats.rows = new Dictionary<KPI, RoundStatsColumn>();
		// One column per KPI value, each with seven text fields and five workload icons, all under
		// the stats canvas and stored under its KPI.
		foreach (KPI kpi in Enum.GetValues(typeof(KPI)))
		{
			var column = Make<RoundStatsColumn>(kpi + " Column", statsCanvas.transform, fill: false);
			column.textFields = new List<TMP_Text>();
			// Make fills each text by default, since fill is true unless passed false.
			for (int i = 0; i < 7; i++) column.textFields.Add(Make<TextMeshProUGUI>("Text " + i, column.transform));
			column.workloadIcons = new List<WorkloadIcon>();
			for (int i = 0; i < 5; i++) column.workloadIcons.Add(Workload("Workload " + i, column.transform));
			stats.rows[kpi] = column;
		}
		// The stats overlay keeps a reference back to the menu screen definition.
		stats.scenarioSelectorScreen = menuScreen;
		statsCanvas.onOpen.AddListener(stats.OnOpen);
		basicUI.definition.allowedOverlays.Add(statsCanvas.definition);

		// The story overlay, allowed where rounds (and their stories) run, with its piece displays.
		var storyCanvas = Child<GTOverlayCanvas>(root, "Story Overlay");
		storyCanvas.definition = Asset<GTOverlayDefinition>("Story");
		storyCanvas.definition.opensAutomatically = false;
		basicUI.definition.allowedOverlays.Add(storyCanvas.definition);
		var story = storyCanvas.gameObject.AddComponent<GTStory>();
		story.storyOverlayDefinition = storyCanvas.definition;
		// The nameof strings serve both as child names and, below, as the GTStory field names set
		// by reflection.
		foreach (var side in new[] { nameof(GTStory.leftStoryPiece), nameof(GTStory.middleStoryPiece), nameof(GTStory.rightStoryPiece) })
		{
			var display = Make<GTStoryPieceDisplay>(side, story.transform, fill: false);
			display.characterSprite = display.gameObject.AddComponent<Image>();
			display.characterName = Make<TextMeshProUGUI>("Name", display.transform).gameObject.AddComponent<LocalizedTextBehaviour>();
			display.spokenText = Make<TextMeshProUGUI>("Text", display.transform).gameObject.AddComponent<LocalizedTextBehaviour>();
			typeof(GTStory).GetField(side).SetValue(story, display);
		}
		// The three displays are already set, so Fill leaves them and fills only the references
		// still empty.
		Fill(story);
	}

	// The game screen's overlays, allowed on every screen.
	static GTOverlayCanvas Overlay(Transform parent, string name)
	{
		// With fill false the canvas is left bare until the Canvas component and definition are
		// set; the definition is named after the overlay, such as "ContractShop", and
		// BuildTutorial looks overlays up by that name.
		var canvas = Make<GTOverlayCanvas>(name + " Overlay", parent, fill: false);
		canvas.gameObject.AddComponent<Canvas>();
		canvas.definition = Asset<GTOverlayDefinition>(name);
		canvas.definition.opensAutomatically = false;
		canvas.definition.allowedForAllScreens = true;
		return canvas;
	}

	/// <summary>
	/// The game screen: the planning board, shops, storage, trucks, phone, mail, tools and displays, with the
	/// children and prefabs their fields need; blank sprites for missing art.
	/// </summary>
	static void BuildGameScreen(GameObject root)
	{
		// The screen's Canvas is created under the root and only its transform is kept, as the
		// parent of everything built below.
		var gameScreen = Make<Canvas>("Game Screen", root.transform).transform;
		var shopCanvas = Overlay(gameScreen, "ContractShop");
		var cardCanvas = Overlay(gameScreen, "ContractCardViewer");
		var phoneCanvas = Overlay(gameScreen, "Phone");
		var emailCanvas = Overlay(gameScreen, "Email");
		var investCanvas = Overlay(gameScreen, "InvestmentShop");
		// The variable is shared by name, so this sets allowedType on whichever object every
		// "contractVariable" field holds.
		Variable<GTNavigationObjectVariable>("contractVariable").allowedType = nameof(Contract);

		// Styles: a colour and blank sprites per material, an icon per contract type
		var style = Make<GameStyle>("Game Style", gameScreen);
		// One style per ContractType, each with a blank icon named after it, such as "Leverancier
		// icon".
		style.contractTypeStyles = Enum.GetValues(typeof(ContractType)).Cast<ContractType>()
			.Select(c => new GameStyle.ContractTypeStyle { contractType = c, generalIcon = Blank(c + " icon") }).ToList();
		// Colours vary with the material's index: PrefabWanden (0) is dark (0, 0.2, 0.3), Isolatie
		// (1) (0.1, 0.2, 0.3), Gevelstenen (2) (0.2, 0.2, 0.3), so each material differs.
		style.buildingMaterialStyles = Enum.GetValues(typeof(BuildingMaterial)).Cast<BuildingMaterial>()
			.Select(m => new GameStyle.BuildingMaterialStyle
			{
				buildingMaterial = m, darkColor = new Color(0.1f * (int)m, 0.2f, 0.3f), normalColor = new Color(0.5f, 0.1f * (int)m, 0.6f),
				pattern = Blank(m + " pattern"), truckIcon = Blank(m + " truck")
			}).ToList();

		// Planning board: left rows, middle rows of day entries, right count helpers, flow lines and the time
		var schedule = Make<ScheduleUI>("Schedule", gameScreen, fill: false);
		schedule.leftPanelWidth = 100; schedule.rightPanelWidth = 50; schedule.dayWidth = 40;
		var middle = schedule.scheduleMiddle = Make<ScheduleMiddleUI>("Middle", schedule.transform, fill: false);
		middle.scrollRect = Make<ScrollRect>("Scroll", middle.transform);
		middle.scrollCurve = AnimationCurve.Linear(0, 0, 1, 1);
		middle.dayIndicatorsRow = Row<ScheduleRowMiddle, DayIndicator>("Days", middle.transform);
		middle.storageHelperRow = Row<StorageHelper, StorageHelperEntry>("Storage Helper", middle.transform);
		middle.agendaHelperRow = Row<AgendaHelper, AgendaHelperEntry>("Agenda Helper", middle.transform);
		// Row already built the AgendaHelper entry prefab, so only its email overlay is set here.
		middle.agendaHelperRow.rowEntryPrefab.GetComponent<AgendaHelperEntry>().emailOverlay = emailCanvas.definition;
		schedule.contractRows = new List<ContractRow>();
		schedule.middleContractRows = new List<ContractRowMiddle>();
		schedule.rightContractRows = new List<ContractRowRight>();
		// Nine rows, each with a left, a middle and a right part; the three lists are filled in
		// step, so index i refers to the same row in all of them.
		for (int i = 0; i < 9; i++)
		{
			var row = Make<ContractRow>("Row " + i, schedule.transform, fill: false);
			row.contractShopOverlay = shopCanvas.definition;
			row.contractCardViewerOverlay = cardCanvas.definition;
			// Fill runs after the two overlays are set, so it keeps them and fills only what is
			// left.
			Fill(row);
			schedule.contractRows.Add(row);
			schedule.middleContractRows.Add(Row<ContractRowMiddle, ContractRowEntry>("Middle Row " + i, middle.transform));
			schedule.rightContractRows.Add(Make<ContractRowRight>("Right Row " + i, schedule.transform));
		}
		// Fill keeps lists that are not empty, so the three row lists built above survive it.
		Fill(schedule);
		// One ScheduleLine per material and per type: 3 materials times 2 types gives 6 lines,
		// each with its own new prefabs.
		foreach (BuildingMaterial material in Enum.GetValues(typeof(BuildingMaterial)))
		{
			foreach (var type in new[] { ContractType.Leverancier, ContractType.Transporteur })
			{
				var line = Make<ScheduleLine>(material + " " + type + " Line", middle.transform, fill: false);
				line.buildingMaterial = material;
				line.contractType = type;
				line.linePrefab = Prefab<Image>("Line").gameObject;
				line.lineCounterPrefab = Prefab<ScheduleLineCounter>("Line Counter").gameObject;
				Fill(line);
			}
		}
		Make<ScheduleTimeIndicator>("Time Indicator", middle.transform);

		// The contract shop on its overlay
		var shop = Make<ContractShop>("Shop", shopCanvas.transform, fill: false);
		shop.shopOverlay = shopCanvas.definition;
		shop.contractShopEntryPrefab = Prefab<ContractShopEntry>("Contract Shop Entry");
		Fill(shop);
		shopCanvas.onOpen.AddListener(shop.OnOpen);
		shopCanvas.onClose.AddListener(shop.OnClose);

		// Storage, trucks, the leveranciers' stock
		var storage = Make<StorageUI>("Storage", gameScreen, fill: false);
		var slot = Prefab<StorageSlotUI>("Storage Slot");
		// Prefab's Fill has already made isolatieVisual, so three Iso images can be placed under
		// it.
		for (int i = 0; i < 3; i++) Make<Image>("Iso " + i, slot.isolatieVisual.transform);
		storage.storageSlotPrefab = slot.transform.gameObject;
		Fill(storage);
		var trucks = Make<TrucksUI>("Trucks", gameScreen, fill: false);
		trucks.truckPrefab = Prefab<DrivingTruck>("Truck");
		// Both curves are one shared AnimationCurve instance.
		trucks.truckPrefab.alphaCurce = trucks.truckPrefab.positionCurve = AnimationCurve.Linear(0, 0, 1, 1);
		Fill(trucks);
		var leverancier = Make<LeverancierStorageUI>("Leverancier Storage", gameScreen);
		// One count text per material, keyed by the material itself.
		leverancier.materialCountTexts = Enum.GetValues(typeof(BuildingMaterial)).Cast<BuildingMaterial>()
			.ToDictionary(m => m, m => (TMP_Text)Make<TextMeshProUGUI>(m + " count", leverancier.transform));
		Make<RatioPanel>("Ratio Panel", gameScreen);

		// Phone, mail and the tools that open them
		var inbox = Make<PhoneInboxUI>("Inbox", phoneCanvas.transform, fill: false);
		inbox.inboxEntryPrefab = Prefab<PhoneInboxEntry>("Inbox Entry").gameObject;
		inbox.weekDividerPrefab = Prefab<PhoneWeekDivider>("Week Divider").gameObject;
		Fill(inbox);
		var phone = Make<PhoneUI>("Phone", phoneCanvas.transform, fill: false);
		phone.phoneOverlay = phoneCanvas.definition;
		phone.inboxUI = inbox;
		Fill(phone);
		// The phone UI is told each time its overlay opens and closes.
		phoneCanvas.onOpen.AddListener(phone.OnOpen);
		phoneCanvas.onClose.AddListener(phone.OnClose);
		Make<OfficePhoneUI>("Office Phone", gameScreen);
		Make<EmailUI>("Email", emailCanvas.transform);
		Make<ToolsUI>("Tools", gameScreen);

		// Investment shop: it opens as a round with investments begins
		var invest = Make<InvestmentShop>("Investments", investCanvas.transform, fill: false);
		invest.shopOverlay = investCanvas.definition;
		invest.overlayCanvas = investCanvas;
		invest.investmentSelectItemPrefab = Prefab<InvestmentSelectItem>("Investment Item");
		Fill(invest);
		investCanvas.onOpen.AddListener(invest.OnOpen);
		investCanvas.onClose.AddListener(invest.OnClose);
		// Overlay made this definition allowed on every screen; it is narrowed here so that only
		// BasicUI allows it.
		investCanvas.definition.allowedForAllScreens = false;
		// BasicUI is found through the ScenarioStarter that BuildMenu added to its canvas.
		var basicUI = root.GetComponentInChildren<ScenarioStarter>(true).GetComponent<GTScreenCanvas>().definition;
		basicUI.allowedOverlays.Add(investCanvas.definition);
		// The scenario is read each time BasicUI opens, after StartScenario has run, and the shop
		// is shown only when that scenario has investments enabled.
		basicUI.onOpen.AddListener(() => { if (GameState.I.Scenario.investmentsEnabled) GTNavigation.I.ShowOverlay(investCanvas.definition); });

		// Displays
		Make<TimeUI>("Time", gameScreen);
		Make<DateViewer>("Date", gameScreen);
		var scoring = Make<ScoringUI>("Scoring", gameScreen, fill: false);
		// With juiceDelay at 0, ScoringUI waits no time before its effects.
		scoring.juiceDelay = 0;
		scoring.workloadIcon = Workload("Workload", scoring.transform);
		Fill(scoring);
		Make<DayNightCycle>("Day Night Cycle", gameScreen).skyColorOverTime = new Gradient();
		Make<DaytimeWindow>("Daytime Window", gameScreen);
	}

	static WorkloadIcon Workload(string name, Transform parent)
	{
		var icon = Make<WorkloadIcon>(name, parent, fill: false);
		// Five colours, green, yellow, orange, red and black, with three threshold markers named
		// "1", "2" and "3"; Fill runs after them, so they are kept.
		icon.colors = new List<Color> { new Color(0, 1, 0), new Color(1, 1, 0), new Color(1, 0.5f, 0), Color.red, Color.black };
		icon.thresholds = new[] { "1", "2", "3" }.Select(n => Make<RectTransform>(n, icon.transform)).ToArray();
		Fill(icon);
		return icon;
	}

	/// <summary>
	/// The toolkit's scene objects: the cursor on its canvas with the pointer's event system and raycaster, the
	/// game's cursor and tooltip managers, the loading overlay and the transition curve presets.
	/// </summary>
	static void BuildToolkit(GameObject root)
	{
		var cursor = Make<GTCursor>("GTCursor", root.transform, fill: false);
		((RectTransform)cursor.transform).sizeDelta = new Vector2(1920, 1080);
		cursor.cursorContainer = cursor.transform;
		cursor.eventSystem = cursor.gameObject.AddComponent<UnityEngine.EventSystems.EventSystem>();
		var raycaster = cursor.gameObject.AddComponent<GraphicRaycaster>();
		cursor.tooltipFrame = Make<GTAnimateAnchoredPosition>("tooltipFrame", Make<RectTransform>("tooltipContainer", cursor.transform), fill: false).GetComponent<RectTransform>();
		cursor.tooltipFrame.sizeDelta = new Vector2(400, 100);
		// The container is the frame's parent, the RectTransform made as tooltipContainer.
		cursor.tooltipContainer = (RectTransform)cursor.tooltipFrame.parent;
		cursor.tooltipText = Make<TextMeshProUGUI>("tooltipText", cursor.tooltipFrame).gameObject.AddComponent<LocalizedTextBehaviour>();
		// The named state fields stay null instead of being filled with new objects.
		Fill(cursor, nameof(GTCursor.currentObject), nameof(GTCursor.lastObjectInteracted), nameof(GTCursor.activeCursor));

		var managers = Make<CursorManager>("CursorManager", root.transform, fill: false);
		// The manager shares the cursor's raycaster and event system instead of making its own.
		managers.Raycaster = raycaster;
		managers.EventSystem = cursor.eventSystem;
		Fill(managers, nameof(CursorManager.currentObject));
		var tooltips = Make<TooltipManager>("TooltipManager", root.transform);
		tooltips.tooltipWaitTime = 1;
		Make<GTLoadingOverlay>("GTLoadingOverlay", root.transform);

		// The curve presets, each shaped as its name says (linear where the toolkit has no such shape).
		var transition = Make<Transition>("Transition", root.transform, fill: false);
		var shapes = typeof(GTAnimationCurveExtension).GetMethods();
		// For a curve field named X, the extension method setX is used if it exists, else
		// setLinear; it gets a new curve plus its remaining parameters' default values and is
		// invoked statically, and its result is stored in the field.
		foreach (var field in typeof(Transition).GetFields().Where(f => f.FieldType == typeof(AnimationCurve)))
		{
			var shape = shapes.FirstOrDefault(m => m.Name == "set" + field.Name) ?? shapes.First(m => m.Name == "setLinear");
			var arguments = new object[] { new AnimationCurve() }.Concat(shape.GetParameters().Skip(1).Select(p => p.DefaultValue));
			field.SetValue(transition, shape.Invoke(null, arguments.ToArray()));
		}
	}

	/// <summary>
	/// The tutorial: one asset per story field; a script holds the pieces named after it (wanden3_4 is the fourth
	/// piece of wanden3), the deadline pieces stand in the intro and in the regular start stories; blank images.
	/// </summary>
	static void BuildTutorial(GameObject root)
	{
		var tutorial = Make<MBTutorial>("Tutorial", root.transform, fill: false);
		var fields = typeof(MBTutorial).GetFields();
		var scripts = new Dictionary<string, GTStoryScriptDefinition>();
		foreach (var field in fields.Where(f => f.FieldType == typeof(GTStoryScriptDefinition)))
		{
			var script = Asset<GTStoryScriptDefinition>(field.Name);
			script.id = field.Name;
			// Only leveranciersHandleTransport and manualTransport may trigger more than once.
			script.triggerOnlyOnce = field.Name != nameof(MBTutorial.leveranciersHandleTransport) && field.Name != nameof(MBTutorial.manualTransport);
			script.storyPieces = new List<GTStoryPieceDefinition>();
			field.SetValue(tutorial, scripts[field.Name] = script);
		}
		// The tutorial's stories follow each other as declared, each after the one before it; a Fail story, told
		// again at each failure, is passed over.
		GTStoryScriptDefinition previous = null;
		// Relies on scripts.Values listing scripts in the order they were added; the chain stops
		// at leveranciersHandleTransport, so it and the scripts after it keep no prerequisite. For
		// A, AFail, B: AFail and B both require A.
		foreach (var script in scripts.Values.TakeWhile(s => s != tutorial.leveranciersHandleTransport))
		{
			script.prerequisiteScript = previous;
			if (script.name.EndsWith("Fail")) script.triggerOnlyOnce = false;
			else previous = script;
		}
		foreach (var field in fields.Where(f => f.FieldType == typeof(GTStoryPieceDefinition)))
		{
			var piece = Asset<GTStoryPieceDefinition>(field.Name);
			field.SetValue(tutorial, piece);
			// A piece named X_3 becomes the third piece of script X; a name without an underscore
			// is only set on its field.
			int split = field.Name.LastIndexOf('_');
			if (split < 0) continue;
			// A suffix that is not a number puts the piece in second place.
			if (!int.TryParse(field.Name.Substring(split + 1), out int number)) number = 2;
			// If no script has the prefix as its name, the piece goes into intro1 instead.
			foreach (var script in scripts.Where(s => s.Key == field.Name.Substring(0, split)).Select(s => s.Value)
				.DefaultIfEmpty(tutorial.intro1))
			{
				while (script.storyPieces.Count < number) script.storyPieces.Add(Asset<GTStoryPieceDefinition>(script.name + "_" + (script.storyPieces.Count + 1)));
				// The while loop above pads with new pieces named after the script, so index
				// number - 1 exists; a later piece with that number replaces the padding.
				script.storyPieces[number - 1] = piece;
			}
		}
		// The deadline piece is appended to both of these scripts, after any numbered pieces.
		tutorial.leveranciersHandleTransport.storyPieces.Add(tutorial.deadlineStoryPiece);
		tutorial.manualTransport.storyPieces.Add(tutorial.deadlineStoryPiece);
		// The last piece of a script points at the button the player presses next: a blank placeholder here
		tutorial.gameObject.AddComponent<Canvas>();
		// Any script still empty gets one piece, so the Last call below always finds one.
		foreach (var script in scripts.Values.Where(s => s.storyPieces.Count == 0)) script.storyPieces.Add(Asset<GTStoryPieceDefinition>(script.name + "_1"));
		// Each script's last piece gets its own Button, named after the piece plus " Context", as
		// its context.
		foreach (var last in scripts.Values.Select(s => s.storyPieces.Last()))
			last.context = Make<Button>(last.name + " Context", tutorial.transform).gameObject;

		tutorial.gameScreen = root.GetComponentInChildren<ScenarioStarter>(true).GetComponent<GTScreenCanvas>().definition;
		// Overlays from the menu and the game screen are keyed by definition name, such as
		// "ContractShop" or "RoundStats".
		var overlays = root.GetComponentsInChildren<GTOverlayCanvas>(true).ToDictionary(c => c.definition.name, c => c.definition);
		tutorial.contractShopOverlay = overlays["ContractShop"];
		tutorial.emailOverlay = overlays["Email"];
		tutorial.phoneOverlay = overlays["Phone"];
		tutorial.roundStatsOverlay = overlays["RoundStats"];
		tutorial.investmentShopOverlay = overlays["InvestmentShop"];
		// One image per TutorialImage value, each under the tutorial object.
		tutorial.images = Enum.GetValues(typeof(MBTutorial.TutorialImage)).Cast<MBTutorial.TutorialImage>()
			.ToDictionary(i => i, i => Make<Image>(i + " Image", tutorial.transform).gameObject);
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		var child = new GameObject(name, typeof(RectTransform));
		child.transform.SetParent(parent.transform);
		// If T is RectTransform, the component made with the object is returned instead of adding
		// a second.
		return child.GetComponent<T>() ?? child.AddComponent<T>();
	}

	static T Asset<T>(string name) where T : ScriptableObject => (T)Asset(typeof(T), name);

	static ScriptableObject Asset(Type type, string name)
	{
		// Navigation variables go through Variable so they are shared by name; any other asset is
		// new on every call.
		if (typeof(GTNavigationVariableRoot).IsAssignableFrom(type)) return Variable(type, name);
		var asset = ScriptableObject.CreateInstance(type);
		asset.name = name;
		return asset;
	}

	static T Variable<T>(string name) where T : GTNavigationVariableRoot => (T)Variable(typeof(T), name);

	// A navigation variable is one asset that every field of its name references.
	static GTNavigationVariableRoot Variable(Type type, string name)
	{
		// The first variable whose variableName matches is reused, so two fields named
		// "licenceActive" share one object.
		var variable = Resources.FindObjectsOfTypeAll<GTNavigationVariableRoot>().FirstOrDefault(v => v.variableName == name);
		if (variable != null) return variable;
		variable = (GTNavigationVariableRoot)ScriptableObject.CreateInstance(type);
		variable.name = variable.variableName = name;
		return variable;
	}

	static TRow Row<TRow, TEntry>(string name, Transform parent) where TRow : ScheduleRowMiddle where TEntry : ScheduleRowEntry
	{
		var row = Make<TRow>(name, parent, fill: false);
		row.gameObject.AddComponent<HorizontalLayoutGroup>();
		// Each row gets its own entry prefab, named after the row plus " Entry", and its own
		// weekend spacer.
		row.rowEntryPrefab = Prefab<TEntry>(name + " Entry").gameObject;
		row.weekendSpacerPrefab = Prefab<RectTransform>("Weekend Spacer").gameObject;
		Fill(row);
		return row;
	}

	static Sprite Blank(string name)
	{
		// A 4 by 4 texture with a sprite covering all of it, its pivot at the centre (0.5, 0.5).
		var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one / 2);
		sprite.name = name;
		return sprite;
	}

	static T Prefab<T>(string name) where T : Component
	{
		var go = new GameObject(name, typeof(RectTransform));
		StandInEngine.MarkAsPrefab(go);
		// A prefab is not parented, so its children and filled references stay out of the root's
		// hierarchy.
		var c = go.GetComponent<T>() ?? go.AddComponent<T>();
		Fill(c);
		return c;
	}

	static T Make<T>(string name, Transform parent, bool fill = true) where T : Component => (T)Make(typeof(T), name, parent, fill);

	static Component Make(Type type, string name, Transform parent, bool fill = true)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent);
		// An abstract field type, such as TMP_Text, gets a TextMeshProUGUI instead.
		if (type.IsAbstract) type = typeof(TextMeshProUGUI);
		var c = go.GetComponent(type) ?? go.AddComponent(type);
		if (fill) Fill(c);
		return c;
	}

	/// <summary>
	/// Gives every empty serialized reference of the component (but the named state fields) a child object,
	/// component or asset; a list gets one element.
	/// </summary>
	static void Fill(Component component, params string[] stateFields)
	{
		for (var type = component.GetType(); type != null && type.Assembly == game; type = type.BaseType)
		{
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Skipped: fields Unity does not serialize, readonly fields, a field named
				// "gameObject", and the named state fields.
				if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsInitOnly || field.Name == "gameObject" || stateFields.Contains(field.Name)) continue;
				var ft = field.FieldType;
				object value = field.GetValue(component);
				// A set reference is kept; a destroyed Unity object, which compares equal to null,
				// and an empty list are filled again.
				if (value != null && !(value is UnityEngine.Object o && o == null) && !(value is IList l && l.Count == 0)) continue;
				if (ft == typeof(GameObject)) value = Make<RectTransform>(field.Name, component.transform).gameObject;
				else if (typeof(Component).IsAssignableFrom(ft))
					value = Make(ft, field.Name, component.transform, ft.Assembly == game);
				else if (typeof(ScriptableObject).IsAssignableFrom(ft) && !ft.IsAbstract) value = Asset(ft, field.Name);
				else if (ft == typeof(AnimationCurve)) value = AnimationCurve.Linear(0, 0, 1, 1);
				else if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					// A collection gets one element: a child GameObject, or a child component for
					// any component type but plain MonoBehaviour; for other element types an array
					// holds one null and a list stays empty.
					var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
					var list = (IList)(ft.IsArray ? Array.CreateInstance(et, 1) : Activator.CreateInstance(ft));
					object element = et == typeof(GameObject) ? Make<RectTransform>(field.Name, component.transform).gameObject
						: typeof(Component).IsAssignableFrom(et) && et != typeof(MonoBehaviour) ? Make(et, field.Name, component.transform, false) : null;
					if (ft.IsArray) list[0] = element; else if (element != null) list.Add(element);
					value = list;
				}
				else continue;
				field.SetValue(component, value);
			}
		}
	}

	/// <summary>
	/// The assets a scene references (texts, navigation variables and definitions, preferences) are created here,
	/// each named after the field that holds it; a text's value is then its name (a placeholder). The escape
	/// command is left to GTCommands, which makes it.
	/// </summary>
	static void CreateReferencedAssets(Component component)
	{
		for (var type = component.GetType(); type.Assembly == game; type = type.BaseType)
		{
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
				// Only null or destroyed references are replaced, so a second call on the same
				// component changes nothing it already set.
				if (field.GetValue(component) is object existing && !(existing is UnityEngine.Object o && o == null)) continue;

				var fieldType = field.FieldType;
				if (typeof(ScriptableObject).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && !(component is GTCommands))
				{
					field.SetValue(component, Asset(fieldType, field.Name));
				}
				else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)
					&& fieldType.GetGenericArguments()[0].IsEnum && fieldType.GetGenericArguments()[1] == typeof(LocalizedText))
				{
					var texts = (IDictionary)Activator.CreateInstance(fieldType);
					foreach (var value in Enum.GetValues(fieldType.GetGenericArguments()[0]))
					{
						var text = ScriptableObject.CreateInstance<LocalizedText>();
						text.name = value.ToString();
						texts[value] = text;
					}
					field.SetValue(component, texts);
				}
			}
		}
	}

	public static int Main(string[] args)
	{
		// The first argument wins over LICENCE_API_URL, and the built-in default is used only when
		// neither is given.
		string licenceApiUrl = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("LICENCE_API_URL") ?? "http://127.0.0.1:5080/";
		BuildWorld(licenceApiUrl);

		var lines = new Queue<string>();
		bool inputEnded = false;
		// Console.ReadLine blocks, so lines are read on their own thread and queued; as a
		// background thread it does not keep the process alive once Main returns.
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lock (lines) lines.Enqueue(line);
			}
			// The end flag is set under the same lock as the queue, so the loop sees it and the
			// last lines together.
			lock (lines) inputEnded = true;
		}) { IsBackground = true }.Start();

		while (!StandInEngine.QuitRequested)
		{
			// A frame runs before the input is drained, so commands run between frames.
			StandInEngine.RunFrame(FrameTime);
			lock (lines)
			{
				while (lines.Count > 0) SmartConsole.ExecuteLine(lines.Dequeue());
				// Once input has ended and the queue is empty the loop stops, so commands piped
				// from a file all run and the program then exits without another frame.
				if (inputEnded && lines.Count == 0) break;
			}
			Thread.Sleep((int)(FrameTime * 1000));
		}

		// The exit code is 0 whether the loop ended by a quit request or by the end of input.
		StandInEngine.Quit();
		return 0;
	}
}
