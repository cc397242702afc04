// The start: does Unity's part when it loads the game's main scene (Unity is not rebuilt here).
// It creates the scene's objects and the assets they reference, gives them the values set in the editor,
// activates them (Awake on all), then runs frames and hands each line typed on standard input to the console.
// Setting: LICENCE_API_URL (or the first argument) points LicenceManager at the licence server, e.g. the
// stand-in in stubs/LicenceServer on http://127.0.0.1:5080/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using GameToolkit.Localization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Program
{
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
	};

	/// <summary>
	/// Builds the main scene: every object is created under an inactive root before any Awake, as Unity does,
	/// then the root is activated.
	/// </summary>
	public static GameObject BuildWorld(string licenceApiUrl)
	{
		var root = new GameObject("Main Scene");
		root.SetActive(false);

		foreach (var components in sceneObjects)
		{
			var gameObject = new GameObject(components[0].Name);
			gameObject.transform.SetParent(root.transform);
			foreach (var type in components)
			{
				CreateReferencedAssets(gameObject.AddComponent(type));
			}
		}

		BuildMenu(root);

		// The popup window prefab, with its title and text, and the base it is placed on.
		var popup = root.GetComponentInChildren<GTPopup>(true);
		popup.popupBase = popup.transform;
		var window = new GameObject("Popup Window", typeof(RectTransform));
		StandInEngine.MarkAsPrefab(window);
		popup.popupWindowPrefab = window.AddComponent<GTPopupWindow>();
		var form = popup.popupWindowPrefab.form = window.AddComponent<GTForm>();
		popup.popupWindowPrefab.typeIcon = window.AddComponent<Image>();
		form.titleText = Child<TextMeshProUGUI>(window, "Title");
		var text = new GameObject("Text", typeof(RectTransform));
		StandInEngine.MarkAsPrefab(text);
		form.plainTextPrefab = text.AddComponent<TextMeshProUGUI>();

		// Values set in the editor.
		JsonUtility.FromJsonOverwrite("{\"morningTime\":0.25,\"middayTime\":0.5,\"eveningTime\":0.75}", GameClockOf(root));
		var licenceManager = root.GetComponentInChildren<LicenceManager>(true);
		licenceManager.apiUrl = licenceApiUrl;
		licenceManager.trackOfflineTime = true;

		root.SetActive(true);
		return root;
	}

	static GameClock GameClockOf(GameObject root) => root.GetComponentInChildren<GameClock>(true);

	/// <summary>
	/// The menu: the scenario selector (the navigation's start screen), the difficulty overlay, the loading screen,
	/// the BasicUI screen whose opening starts the chosen round, the round stats overlay and the story overlay.
	/// </summary>
	static void BuildMenu(GameObject root)
	{
		var selector = root.GetComponentInChildren<ScenarioSelectorUI>(true);
		var menuScreen = root.GetComponentInChildren<GTScreenCanvas>(true).definition = root.GetComponentInChildren<GTNavigation>(true).startScreen;

		var basicUI = Child<GTScreenCanvas>(root, "BasicUI Screen");
		basicUI.definition = Asset<GTScreenDefinition>("BasicUI");
		var starter = basicUI.gameObject.AddComponent<ScenarioStarter>();
		starter.scenarioIndexVariable = selector.scenarioIndexVariable;
		starter.difficultyVariable = Asset<GTNavigationStringVariable>("difficultyVariable");
		basicUI.definition.onOpen.AddListener(starter.StartScenario);
		basicUI.definition.incomingScreens.Add(menuScreen);
		menuScreen.incomingScreens.Add(basicUI.definition);

		var buttonPrefab = new GameObject("Difficulty Button", typeof(RectTransform));
		StandInEngine.MarkAsPrefab(buttonPrefab);
		var button = buttonPrefab.AddComponent<DifficultyButton>();
		button.button = buttonPrefab.AddComponent<Button>();
		button.buttonText = buttonPrefab.AddComponent<TextMeshProUGUI>();

		var difficultyCanvas = Child<GTOverlayCanvas>(root, "DifficultySelector Overlay");
		var difficulty = difficultyCanvas.gameObject.AddComponent<DifficultySelector>();
		difficulty.difficultyOverlay = difficultyCanvas.definition = selector.difficultySelectorOverlay;
		difficulty.difficultyOverlay.opensAutomatically = false;
		difficulty.difficultyButtonPrefab = buttonPrefab;
		difficulty.buttonParent = difficulty.panel = Child<RectTransform>(difficultyCanvas.gameObject, "Buttons");
		difficulty.basicUIScreen = basicUI.definition;
		difficulty.scenarioIndexVariable = selector.scenarioIndexVariable;
		difficulty.difficultyVariable = starter.difficultyVariable;
		difficultyCanvas.onOpen.AddListener(difficulty.OnOpens);
		menuScreen.allowedOverlays.Add(difficulty.difficultyOverlay);

		Child<LoadingUI>(root, "Loading UI").loadingScreen = Child<RectTransform>(root, "Loading Screen").gameObject;

		var statsCanvas = Child<GTOverlayCanvas>(root, "RoundStats Overlay");
		var stats = statsCanvas.gameObject.AddComponent<RoundStatsUI>();
		statsCanvas.definition = Asset<GTOverlayDefinition>("RoundStats");
		statsCanvas.definition.opensAutomatically = statsCanvas.definition.canBeClosedByUser = false;
		stats.roundStatsVariable = Asset<GTNavigationObjectVariable>("roundStatsVariable");
		stats.roundStatsVariable.allowedType = nameof(RoundStats);
		stats.resultText = Child<TextMeshProUGUI>(statsCanvas.gameObject, "Result").gameObject.AddComponent<LocalizedTextBehaviour>();
		stats.rows = new Dictionary<KPI, RoundStatsColumn>();
		stats.scenarioSelectorScreen = menuScreen;
		statsCanvas.onOpen.AddListener(stats.OnOpen);
		basicUI.definition.allowedOverlays.Add(statsCanvas.definition);

		var storyCanvas = Child<GTOverlayCanvas>(root, "Story Overlay");
		storyCanvas.definition = Asset<GTOverlayDefinition>("Story");
		storyCanvas.definition.opensAutomatically = false;
		storyCanvas.gameObject.AddComponent<GTStory>().storyOverlayDefinition = storyCanvas.definition;

		foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true)) CreateReferencedAssets(component);
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		var child = new GameObject(name, typeof(RectTransform));
		child.transform.SetParent(parent.transform);
		return child.GetComponent<T>() ?? child.AddComponent<T>();
	}

	static T Asset<T>(string name) where T : ScriptableObject => (T)Asset(typeof(T), name);

	static ScriptableObject Asset(Type type, string name)
	{
		var asset = ScriptableObject.CreateInstance(type);
		asset.name = name;
		if (asset is GTNavigationVariableRoot variable) variable.variableName = name;
		return asset;
	}

	/// <summary>
	/// The assets a scene references (texts, navigation variables and definitions, preferences) are created here,
	/// each named after the field that holds it; a text's value is then its name (a placeholder: the texts are
	/// not in the first commit).
	/// </summary>
	static void CreateReferencedAssets(Component component)
	{
		for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
				if (field.GetValue(component) != null) continue;

				var fieldType = field.FieldType;
				if (typeof(ScriptableObject).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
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
		string licenceApiUrl = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("LICENCE_API_URL") ?? "http://127.0.0.1:5080/";
		BuildWorld(licenceApiUrl);

		var lines = new Queue<string>();
		bool inputEnded = false;
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lock (lines) lines.Enqueue(line);
			}
			lock (lines) inputEnded = true;
		}) { IsBackground = true }.Start();

		while (!StandInEngine.QuitRequested)
		{
			StandInEngine.RunFrame(FrameTime);
			lock (lines)
			{
				while (lines.Count > 0) SmartConsole.ExecuteLine(lines.Dequeue());
				if (inputEnded && lines.Count == 0) break;
			}
			Thread.Sleep((int)(FrameTime * 1000));
		}

		StandInEngine.Quit();
		return 0;
	}
}
