/*
 * Exercises toolkit services on the main scene: the problem report and its files, settings forms
 * and the preferences file, the cursor and tooltips, language switching with localization export
 * and import, stories, and delayed vibrations. Helpers make throwaway ScriptableObject assets and
 * UI objects, fetch the newest form in the scene and submit it through its private setup. A
 * Pointer raycaster is put under the cursor so a test decides what the pointer is over. Since all
 * tests share one world, several tests restore the shared state they change in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameToolkit.Localization;
using UnityEngine;
using Xunit;

public class SettingsDebugLocalizationTests
{
	/// <summary>
	/// Creates a fresh asset of T with the given name. A preference asset made this way reads the
	/// stored value of that name, which the tests use to check what was saved.
	/// </summary>
	static T Asset<T>(string name) where T : ScriptableObject
	{
		var asset = ScriptableObject.CreateInstance<T>();
		asset.name = name;
		return asset;
	}

	/// <summary>
	/// Makes a UI object with a RectTransform under the parent and adds each given component type
	/// in order; callers read them back with GetComponent.
	/// </summary>
	static GameObject Child(string name, Transform parent, params Type[] components)
	{
		var child = new GameObject(name, typeof(RectTransform));
		child.transform.SetParent(parent);
		foreach (var type in components) child.AddComponent(type);
		return child;
	}

	/// <summary>
	/// The last form found under the root in hierarchy order, taken as the one just shown.
	/// </summary>
	static GTForm LastForm() => World.Root.GetComponentsInChildren<GTForm>().Last();

	/// <summary>
	/// Submits a form by reading its private setup field and calling Submit on it.
	/// </summary>
	static void Submit(GTForm form) => ((GTForm.Setup)typeof(GTForm).GetField("setup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Submit();

	// Stands for the pointer: the scene's raycaster reports what the pointer is over.
	public class Pointer : UnityEngine.UI.GraphicRaycaster
	{
		/// <summary>
		/// The object the pointer is over; null means no hit. It is static, so it stays set across
		/// tests until cleared, which the cursor test does in finally.
		/// </summary>
		public static GameObject over;
		/// <summary>
		/// Reports that one object as the only hit, whatever position the event data carries.
		/// </summary>
		public override void Raycast(UnityEngine.EventSystems.PointerEventData eventData, System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> results)
		{
			if (over != null) results.Add(new UnityEngine.EventSystems.RaycastResult { gameObject = over });
		}
	}

	// The scene's cursor, with the pointer standing in for the scene's raycaster.
	static GTCursor Cursor()
	{
		// Reuses a Pointer already on the cursor or adds one, then makes it the CursorManager's
		// raycaster, so repeated calls do not stack components.
		var cursor = World.Find<GTCursor>();
		CursorManager.I.Raycaster = cursor.GetComponent<Pointer>() ?? cursor.gameObject.AddComponent<Pointer>();
		return cursor;
	}

	/// <summary>
	/// Logs a request with secret fields, fills in and submits the problem reporter, then checks
	/// the report and log files in the debug report folder.
	/// </summary>
	[Fact]
	public void AProblemReportWritesItsFilesWithTheSecretsMasked()
	{
		_ = World.Root;
		// Takes a screenshot every half second, so the history logger writes at least one during
		// the frames that follow.
		GTDebug.I.timePerScreenshot = 0.5f;
		GTDebug.I.StartScreenshotLogger();
		World.Frames(2);

		// The body carries a password, and the headers carry a token and a licence key. The
		// communication log must mask the password and licence key and leave the user name
		// readable.
		GTDebug.I.LogCommunicationSent("POST", "/login", new { user = "me", password = "hunter2" }, null, new System.Collections.Generic.Dictionary<string, string> { ["X-Token"] = "t0k3n", ["licenceKey"] = "KEY-1" }, null, null, null, "application/json");
		GTDebug.I.ShowProblemReporter();
		World.Frames(30);
		var form = LastForm();
		form.SetValue("email", "me@example.com");
		form.SetValue("feedback", "The truck is late");
		form.SetValue("agree", bool.TrueString);
		Submit(form);
		World.Frames(30);
		var folder = GTFiles.DebugReportFolder;
		// Single requires exactly one report file in the folder.
		var report = Directory.GetFiles(folder, "bug-report-*.json").Single();
		var text = File.ReadAllText(report);
		Assert.Contains("The truck is late", text);
		Assert.Contains("me@example.com", text);
		// The report embeds an image field.
		Assert.Contains("\"image\": \"", text);
		var communication = File.ReadAllText(Path.Combine(folder, "communication-log.txt"));
		Assert.Contains("\"password\": \"*****\"", communication);
		Assert.Contains("\"licenceKey\": \"*****\"", communication);
		Assert.DoesNotContain("hunter2", communication);
		Assert.DoesNotContain("t0k3n", communication);
		Assert.Contains("\"user\": \"me\"", communication);
		Assert.DoesNotContain("NullReferenceException", File.ReadAllText(Path.Combine(folder, "game-log.txt")));
		foreach (var file in new[] { "device.txt", "preferences.txt" }) Assert.True(File.Exists(Path.Combine(folder, file)));
		lock (World.Log) Assert.Contains("Log: Logged screenshot!", World.Log); // the history screenshots, every half second here
		// Sets the screenshot interval back to 120 seconds for the tests that follow.
		GTDebug.I.timePerScreenshot = 120;
	}

	/// <summary>
	/// Changes render speed, resolution and the high-resolution warning through their forms,
	/// checking both the applied effect and the stored preference.
	/// </summary>
	[Fact]
	public void AChangedSettingIsAppliedAndKeptInThePreferencesFile()
	{
		_ = World.Root;
		// At start, the app runs in the background as the general settings say, and the screen
		// never sleeps.
		Assert.Equal((GTGeneralSettings.I.runInBackground, SleepTimeout.NeverSleep), (Application.runInBackground, Screen.sleepTimeout));
		var performance = GTPerformance.I;
		// The screen size is saved so the finally block can restore it.
		int width = Screen.width, height = Screen.height;
		try
		{
			GTSettings.I.ShowRenderSettings();
			World.Frames(2);
			var form = LastForm();
			// The render-speed form starts at option 0. Option 1 selects low adaptive speed, which
			// slows game time to between a quarter and just under full speed and sets the target
			// frame rate to the rounded current target.
			Assert.Equal("0", form.GetData()["renderSpeed"]);
			form.SetValue("renderSpeed", "1");
			Submit(form);
			World.Frames(30);
			Assert.Equal(GTRenderSpeed.LOW_ADAPTIVE, performance.GetRenderSpeed());
			Assert.InRange(Time.timeScale, 0.25f, 0.99f);
			Assert.Equal(Mathf.RoundToInt(performance.currentTargetFrameRate), Application.targetFrameRate);
			// Kept for the next start: the preferences file holds the choice.
			var stored = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")))
				.Properties().Single(p => p.Name.StartsWith("RenderSpeedSetting."));
			// The stored entry's key begins with the setting name and a dot, and its value field
			// holds the string 1.
			Assert.Equal("1", (string)stored.Value["value"]);
			// The debug toggle back to maximum: game time runs at full speed again, and the choice is kept.
			performance.ToggleLowQuality();
			// Toggling from low quality returns to maximum: time scale 1 and a stored value of 0,
			// read through a new asset of the same name.
			Assert.Equal((GTRenderSpeed.MAXIMUM, 1f, 0), (performance.GetRenderSpeed(), Time.timeScale, Asset<GTIntPreference>("RenderSpeedSetting").DeviceValue));

			GTSettings.I.ShowResolutionSettings();
			World.Frames(2);
			form = LastForm();
			// Option 2 of the resolution form is 1280 by 720. It is applied at once on submit and
			// stored as the fullscreen width.
			form.SetValue("resolution", "2");
			Submit(form);
			Assert.Equal((1280, 720), (Screen.width, Screen.height));
			Assert.Equal(1280, Asset<GTIntPreference>("fullscreenWidth").DeviceValue);

			// Too large a window warns once; "don't show again" is kept.
			Screen.SetResolution(2560, 1440, true);
			performance.DoResolutionCheck();
			World.Frames(2);
			form = LastForm();
			form.SetValue("hide", bool.TrueString);
			Submit(form);
			Assert.True(Asset<GTBoolPreference>("HasDismissedHighResolutionWarning").DeviceValue);
		}
		finally
		{
			// Restores maximum render speed and the saved screen size even if an assertion failed.
			GTSettings.I.SetRenderSpeed(GTRenderSpeed.MAXIMUM);
			Screen.SetResolution(width, height, true);
		}
	}

	/// <summary>
	/// Moves the pointer over nothing, a button, a tooltip area and a checkbox, checking the
	/// cursor's shape, its delayed tooltip and the tooltip manager.
	/// </summary>
	[Fact]
	public void TheCursorTakesTheShapeAndTooltipOfWhatThePointerIsOver()
	{
		var cursor = Cursor();
		// Both wait times are cut to a tenth of a second, so the tooltip shows within a few
		// frames.
		cursor.tooltipWaitTime = 0.1f;
		var tooltipManager = TooltipManager.I;
		tooltipManager.tooltipWaitTime = 0.1f;
		// The area formats its text with the argument 3, and the tooltip reads Opslag 3 below.
		var text = Asset<LocalizedText>("Opslag {0}");
		var area = Child("Area", World.Root.transform, typeof(GTTooltipArea)).GetComponent<GTTooltipArea>();
		area.tooltipText = text;
		area.arguments = new[] { "3" };
		var button = Child("Button", World.Root.transform, typeof(UnityEngine.UI.Button));
		try
		{
			Pointer.over = null;
			World.Frames(2);
			Assert.True(cursor.defaultCursor.activeSelf && !cursor.pointerCursor.activeSelf);
			Pointer.over = button;
			World.Frames(2);
			Assert.True(cursor.pointerCursor.activeSelf && !cursor.defaultCursor.activeSelf);

			Pointer.over = area.gameObject;
			World.Frames(1);
			// After one frame only the hint shows; after six more frames pass the wait, the full
			// tooltip shows.
			Assert.True(cursor.tooltipHintContainer.activeSelf && !cursor.tooltipContainer.gameObject.activeSelf);
			World.Frames(6);
			Assert.True(cursor.tooltipContainer.gameObject.activeSelf);
			Assert.Equal("Opslag 3", cursor.tooltipText.GetComponent<TMPro.TMP_Text>().text);
			// The pointer at the left edge: the tooltip is moved right to stay on screen.
			Assert.Equal(220f, cursor.tooltipContainer.anchoredPosition.x);
			// The tooltip manager shows the same text, and the cursor manager is in its info
			// state.
			Assert.True(tooltipManager.tooltipContainer.activeSelf && CursorManager.I.isInfo);
			Assert.Equal("Opslag 3", tooltipManager.tooltipText.text);

			// A checkbox puts the cursor manager in the action state and hides both tooltips
			// within one frame.
			Pointer.over = Child("Checkbox", World.Root.transform, typeof(Checkbox));
			World.Frames(1);
			Assert.True(CursorManager.I.isAction && !CursorManager.I.isInfo && !tooltipManager.tooltipContainer.activeSelf);
			Assert.False(cursor.tooltipContainer.gameObject.activeSelf);

			// While input is blocked, the cursor counts as over UI; unblocking lifts the block.
			cursor.BlockInput();
			Assert.True(cursor.IsCursorOnUI());
			cursor.UnblockInput();
			Assert.False(cursor.IsInputBlocked());
		}
		finally
		{
			// Clears the static pointer target so later tests see no hit.
			Pointer.over = null;
		}
	}

	/// <summary>
	/// Checks the localization helpers, then a label bound to a two-language text through export,
	/// import and the menu's language dropdown.
	/// </summary>
	[Fact]
	public void SwitchingTheLanguageChangesTheTextsAndTheyRoundTripThroughExportAndImport()
	{
		_ = World.Root;
		var localization = GameLocalization.I;
		// Joining a list in Dutch puts en before the last item. The day words carry a leading
		// space: singular for 1, plural for 2.
		Assert.Equal("1, 2 en 3", localization.LocalizeList(new System.Collections.Generic.List<int> { 1, 2, 3 }, i => i.ToString()));
		Assert.Equal(" dag", localization.DayOrDays(1));
		Assert.Equal(" dagen", localization.DayOrDays(2));
		Assert.Equal("Monday", localization.Localize(Weekday.Monday).Value);

		// The menu's language switch: one option per language
		var dutch = Localization.Instance.CurrentLanguage;
		// The language current at this point is Dutch, and the second available language is
		// English; these match the dropdown's two options.
		var english = LocalizationSettings.Instance.AvailableLanguages[1];
		var dropdown = World.Find<UnityEngine.UI.Dropdown>();
		Assert.Equal(new[] { "Nederlands", "English" }, dropdown.options.Select(o => o.text));
		var days = Asset<LocalizedText>("days");
		days.SetLocaleValue(dutch, "{0} dagen");
		days.SetLocaleValue(english, "{0} days");
		var label = Child("Label", World.Root.transform, typeof(TMPro.TextMeshProUGUI), typeof(LocalizedTextBehaviour));
		// The label formats the text with 3, which reads 3 dagen in Dutch after the frames below.
		label.GetComponent<LocalizedTextBehaviour>().FormattedAsset = days.Format("3");
		var folder = Path.Combine(Application.persistentDataPath, "Localization");
		// The exporter writes its schema and database into a Localization folder under the
		// per-process temporary persistent data path.
		var exporter = new GameObject("Exporter").AddComponent<GTLocalizationExporter>();
		exporter.schemaPath = Path.Combine(folder, "schema.json");
		exporter.databasePath = Path.Combine(folder, "database.json");
		try
		{
			World.Frames(2);
			Assert.Equal("3 dagen", label.GetComponent<TMPro.TMP_Text>().text);
			// Exported and imported in Dutch: the English column holds and gives back English.
			exporter.Export();
			Assert.Contains("\"LocalizedText\"", File.ReadAllText(exporter.schemaPath));
			// Changing the English value after export and then importing restores both values from
			// the database.
			days.SetLocaleValue(english, "changed");
			exporter.Import();
			Assert.Equal(("{0} dagen", "{0} days"), (days.Value, days.GetLocaleValue(english)));

			// Choosing the second option switches the current language to English, and the label
			// updates without waiting a frame.
			dropdown.value = 1;
			Assert.Equal(english, Localization.Instance.CurrentLanguage);
			Assert.Equal("3 days", label.GetComponent<TMPro.TMP_Text>().text);
		}
		finally
		{
			// Switches back to Dutch even on failure, so the label reads Dutch again afterwards.
			dropdown.value = 0;
		}
		Assert.Equal("3 dagen", label.GetComponent<TMPro.TMP_Text>().text);
	}

	/// <summary>
	/// Builds a story piece named by its text, on the given side, with a character asset and one
	/// argument that fills {0}.
	/// </summary>
	static GTStoryPieceDefinition Piece(string text, GTStoryPieceSide side)
	{
		var piece = Asset<GTStoryPieceDefinition>(text);
		piece.side = side;
		piece.character = Asset<GTStoryCharacterDefinition>("Bob");
		piece.arguments = new[] { "Bob" };
		return piece;
	}

	/// <summary>
	/// Runs a two-piece, once-only script through the story overlay. It checks navigation, the
	/// callbacks, the stored run count, and chaining into a second script from the finish callback.
	/// </summary>
	[Fact]
	public void AStoryRunsPieceByPieceToItsEndAndIsRemembered()
	{
		// In a round, where stories are shown; the clock held so the round's own stories wait
		RoundTests.Start();
		// Pausing keeps the round from triggering its own stories; the test then waits for any
		// open story to close.
		World.Console("pause");
		var story = GTStory.I;
		Assert.True(World.FramesUntil(() => !GTNavigation.I.IsOverlayOpened(story.storyOverlayDefinition)));
		string Spoken(GTStoryPieceDisplay display) => display.spokenText.GetComponent<TMPro.TMP_Text>().text;
		var script = Asset<GTStoryScriptDefinition>("Intro");
		script.id = "intro";
		script.triggerOnlyOnce = true;
		script.storyPieces = new System.Collections.Generic.List<GTStoryPieceDefinition> { Piece("Hallo {0}", GTStoryPieceSide.LEFT), Piece("Tot ziens", GTStoryPieceSide.RIGHT) };
		var eventsObject = new GameObject("Story events");
		// The events component is added and configured on an inactive object, which is enabled
		// only after its script and listeners are set.
		eventsObject.SetActive(false);
		var events = eventsObject.AddComponent<GTStoryScriptEvents>();
		events.storyScript = script;
		int started = 0, ended = 0;
		events.onStart.AddListener(() => started++);
		events.onEnd.AddListener(() => ended++);
		eventsObject.SetActive(true);
		// Clears stored run counts so the once-only script can run.
		story.ResetProgress();
		var results = new System.Collections.Generic.List<bool>();

		// Trigger passes its outcome to the callback: true for a run read to its end, false for a
		// refused run.
		script.Trigger(results.Add);
		World.Frames(2);
		Assert.True(GTNavigation.I.IsOverlayOpened(story.storyOverlayDefinition));
		Assert.Equal("Hallo Bob", Spoken(story.leftStoryPiece));
		Assert.Equal("Bob", story.leftStoryPiece.characterName.GetComponent<TMPro.TMP_Text>().text);
		Assert.True(story.nextIcon.activeSelf && !story.finishIcon.activeSelf);
		// Next moves to the right-hand piece and shows the finish icon, and Previous steps back.
		// The script counts as triggered only after the last Next closes it.
		story.Next();
		Assert.Equal("Tot ziens", Spoken(story.rightStoryPiece));
		Assert.True(story.finishIcon.activeSelf && story.IsActiveStoryPiece(script.storyPieces[1]));
		story.Previous();
		Assert.True(story.IsActiveStoryPiece(script.storyPieces[0]));
		story.Next();
		Assert.False(script.IsTriggeredBefore());
		story.Next();
		World.Frames(30);
		Assert.False(GTNavigation.I.IsOverlayOpened(story.storyOverlayDefinition));
		Assert.Equal(new[] { true }, results);
		Assert.Equal((1, 1), (started, ended));
		Assert.True(script.IsTriggeredBefore());
		// Progress is read back from the storyProgress preference, where the script's id has a run
		// count of 1.
		var saved = Asset<GTSerializablePreference>("storyProgress");
		saved.SetPreferenceType(typeof(GTStory.StoryProgress));
		Assert.Equal(1, ((GTStory.StoryProgress)saved.DeviceValue).storyScriptIDToRunCount["intro"]);

		// Once only: not run again until the progress is reset.
		script.Trigger(results.Add);
		// The second trigger is refused at once and adds false without a frame passing.
		Assert.Equal(new[] { true, false }, results);
		// Resetting progress makes the script runnable again.
		story.ResetProgress();
		Assert.False(script.IsTriggeredBefore());

		// A finish callback may run the next script, which is then told
		var next = Asset<GTStoryScriptDefinition>("Next");
		next.id = "next";
		next.storyPieces = new System.Collections.Generic.List<GTStoryPieceDefinition> { Piece("Verder", GTStoryPieceSide.MIDDLE) };
		// The finish callback triggers the next script. Only that script's result reaches results,
		// adding true; the first script's result is dropped.
		script.Trigger(success => next.Trigger(results.Add));
		World.Frames(2);
		// Two Next calls finish the two-piece script, and two frames let the chained script open.
		story.Next();
		story.Next();
		World.Frames(2);
		Assert.True(story.IsActiveStoryScript(next) && GTNavigation.I.IsOverlayOpened(story.storyOverlayDefinition));
		Assert.Equal("Verder", Spoken(story.middleStoryPiece));
		story.Next();
		World.Frames(30);
		Assert.Equal(new[] { true, false, true }, results);
		Assert.False(GTNavigation.I.IsOverlayOpened(story.storyOverlayDefinition));
		// Clears progress, removes the events object and unpauses the clock for later tests.
		story.ResetProgress();
		UnityEngine.Object.Destroy(eventsObject);
		World.Console("unpause");
	}

	/// <summary>
	/// Queues three delayed vibrations and watches the private job list drain as their delays pass.
	/// </summary>
	[Fact]
	public void DelayedVibrationsWaitForTheirTime()
	{
		var manager = World.Find<VibrationManager>();
		// The job list is read by reflection as a plain IList to count pending jobs.
		var jobs = (System.Collections.IList)typeof(VibrationManager).GetField("vibrationJobs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
		VibrationManager.DelayedVibrate(0.5f);
		VibrationManager.DelayedVibrate(0.5f, 100);
		VibrationManager.DelayedVibrate(1f, new long[] { 100, 50 });
		Assert.Equal(3, jobs.Count);
		// The test expects ten frames to fall short of half a second and twenty to pass it,
		// leaving only the one-second job. Fifteen more frames pass one second.
		World.Frames(10);
		Assert.Equal(3, jobs.Count);
		World.Frames(10);
		Assert.Single(jobs);
		World.Frames(15);
		Assert.Empty(jobs);
	}
}
