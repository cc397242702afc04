/*
 * Exercises the licence manager through its public calls and the in-game console. It covers the
 * licence overlay, server validation and revocation, saving and loading the certificate in
 * preferences, tamper detection and offline-time accounting. A Recorder listener captures the
 * callbacks in order. RunLicenceCheck installs a fresh certificate, starts a server check, waits
 * frames until the connection finishes and returns only the log lines the check wrote. Every test
 * uses the one LicenceManager.I instance, so each restores what it changes: listeners, the
 * tracking interval and the stored preferences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The licence check: certificate in the preferences, the server check and deactivation (as the licence screen's
/// buttons call them), offline time, the console. Nothing here makes the licence valid.
/// </summary>
public class LicenceTests
{
	/// <summary>
	/// Records each listener callback by name, with the server response appended, so tests can
	/// assert the exact order of events.
	/// </summary>
	class Recorder : LicenceManager.Listener
	{
		public readonly List<string> calls = new List<string>();
		public void OnLicenceLoaded(LicenceCertificate licence) => calls.Add("loaded");
		public void DoBeforeLicenceSave(LicenceCertificate licence) => calls.Add("save");
		public void OnLicenceResponseRetrieved(LicenceCertificate licence, LicenceActivationResponse response) => calls.Add("response " + response);
		public void OnLicenceServerConnectionFailed() => calls.Add("failed");
	}

	static LicenceManager Manager()
	{
		// The root must exist before the singleton is read.
		Assert.NotNull(World.Root);
		return LicenceManager.I;
	}

	static string RunLicenceCheck(LicenceManager manager)
	{
		// A new certificate with a name and key replaces whatever the manager held, so each check
		// starts from the same input.
		manager.licence = new LicenceCertificate();
		manager.licence.SetNameKeyPair("Test PC", "NOT-A-REAL-KEY");
		// The log length is noted before the check, so the joined range afterwards holds only the
		// lines this check wrote.
		int before = World.Log.Count;
		manager.CheckLicenceWithServer();
		// The check runs across frames: it must report connecting right after the call, and then
		// gets up to 20 frames to finish.
		Assert.True(manager.IsConnecting());
		Assert.True(World.FramesUntil(() => !manager.IsConnecting(), 20));
		lock (World.Log) return string.Join("\n", World.Log.GetRange(before, World.Log.Count - before));
	}

	[Fact]
	public void TheStandInServerRefusesACheckAndADeactivation()
	{
		// The licence screen opens from the menu; escape closes it.
		World.AtTheMenu();
		ScenarioSelectorUI.I.OnOpenLicenceOverlayClicked();
		World.Frames(2);
		Assert.True(GTNavigation.I.IsOverlayOpened(ScenarioSelectorUI.I.licenceInfoOverlay));
		GTCommands.I.GetEscapeCommand().Execute();
		World.Frames(2);
		Assert.False(GTNavigation.I.IsOverlayOpened(ScenarioSelectorUI.I.licenceInfoOverlay));

		var manager = Manager();
		var recorder = new Recorder();
		LicenceManager.AddListener(recorder);
		try
		{
			// The console switches the manager online first; the failed check leaves it offline,
			// as asserted below.
			World.Console("online 1");
			string log = RunLicenceCheck(manager);
			Assert.Contains(manager.apiUrl + "licence/validate", log);
			Assert.Contains("licence.invalid", log);
			Assert.Contains("Licence validation failed", log);
			// The server-side log confirms that the request reached the validate path and was
			// refused with 403.
			lock (World.LicenceServerLog) Assert.Contains("POST /licence/validate -> 403 licence.invalid", World.LicenceServerLog);
			Assert.False(manager.IsOnline());
			Assert.False(manager.licence.IsValid());
			// After the refusal, neither the manager nor the menu's licence flag grants access.
			Assert.False(LicenceManager.IsAccessGranted() || ScenarioSelectorUI.I.licenceActive.Value);
			// A refused check gives loaded followed by failed, with no response callback.
			Assert.Equal(new[] { "loaded", "failed" }, recorder.calls);

			// A refused deactivation keeps the key.
			manager.DeactivateLicence();
			// Revocation also runs across frames and is awaited the same way.
			Assert.True(World.FramesUntil(() => !manager.IsConnecting(), 20));
			lock (World.LicenceServerLog) Assert.Contains("POST /licence/revoke -> 403 licence.notFound", World.LicenceServerLog);
			Assert.Equal(new[] { "loaded", "failed", "failed" }, recorder.calls);
			Assert.NotEmpty(manager.licence.encodedKey);
		}
		finally
		{
			LicenceManager.RemoveListener(recorder);
		}
	}

	[Fact]
	public void ASavedCertificateLoadsAgainAndAHandEditedOneIsTampered()
	{
		var manager = Manager();
		var recorder = new Recorder();
		var licence = new LicenceCertificate();
		licence.Reset();
		licence.SetNameKeyPair("Test PC", "NOT-A-REAL-KEY");
		licence.licensedTo = "Bouwbedrijf Test";
		licence.offlineRemaining = float.PositiveInfinity; // unlimited
		licence.UpdateValidatedTime(new DateTime(2020, 1, 1));
		licence.UpdateValidUntilTime(new DateTime(2021, 1, 1)); // expired: never valid
		manager.licence = licence;
		LicenceManager.AddListener(recorder);
		try
		{
			// The listener is removed in finally, so a failing save does not leave it registered
			// for later tests.
			manager.SaveLicence();
		}
		finally
		{
			LicenceManager.RemoveListener(recorder);
		}
		Assert.Contains("save", recorder.calls);
		// The owner's name does not appear in plain text in the preferences file.
		Assert.DoesNotContain("Bouwbedrijf", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));

		// DeviceValue holds the saved string. Decoding it into a new certificate must give back
		// each field, including unlimited offline time and the expiry.
		string stored = manager.licencePreference.DeviceValue;
		var loaded = new LicenceCertificate();
		loaded.DecodeFromString(stored);
		Assert.Equal(licence.encodedKey, loaded.encodedKey);
		Assert.Equal(licence.deviceID, loaded.deviceID);
		Assert.Equal("Bouwbedrijf Test", loaded.licensedTo);
		Assert.Equal(float.PositiveInfinity, loaded.offlineRemaining);
		Assert.Equal(licence.validUntil, loaded.validUntil);
		Assert.True(loaded.wasActivated);
		Assert.True(loaded.isExpired);
		Assert.False(loaded.isTampered);
		Assert.False(loaded.IsValid());

		// Edited by hand: another owner.
		manager.licencePreference.DeviceValue = stored.Replace("Bouwbedrijf Test", "Someone Else");
		var edited = new LicenceCertificate();
		edited.DecodeFromString(manager.licencePreference.DeviceValue);
		Assert.Equal("Someone Else", edited.licensedTo);
		Assert.True(edited.isTampered);
		Assert.False(edited.isOnlineAccessGranted);
		Assert.False(edited.IsValid());
		// Saved again (as the offline tracking does): it stays tampered, and the stored edit does not pass.
		manager.licence = edited;
		manager.SaveLicence();
		Assert.True(edited.isTampered);
		var resaved = new LicenceCertificate();
		// Flipping the stored tampered flag back in the JSON does not clear it on decoding.
		resaved.DecodeFromString(manager.licencePreference.DeviceValue.Replace("\"isTampered\":true", "\"isTampered\":false"));
		Assert.True(resaved.isTampered);

		// A fresh certificate (as at first start) saved and loaded again.
		manager.licence = new LicenceCertificate();
		manager.SaveLicence();
		// A default certificate must load again without the decoder logging invalid JSON. The
		// preferences are cleared afterwards so later tests start without a saved licence.
		int before = World.Log.Count;
		new LicenceCertificate().DecodeFromString(manager.licencePreference.DeviceValue);
		lock (World.Log) Assert.DoesNotContain("invalid JSON", string.Join("\n", World.Log.GetRange(before, World.Log.Count - before)));
		manager.licencePreference.ClearAll();
	}

	[Fact]
	public void OfflineTimeIsCountedOnlyWhileOfflineAndSaved()
	{
		var manager = Manager();
		// A 0.1 s interval lets a few frames cover several tracking steps; finally sets it back to
		// 60.
		manager.offlineTimeTrackingInterval = 0.1f;
		try
		{
			World.Console("online 1");
			World.Frames(2); // ends the interval begun earlier
			// While online, ten frames leave the 100 units of offline time untouched.
			manager.licence = new LicenceCertificate { offlineRemaining = 100 };
			World.Frames(10);
			Assert.Equal(100f, manager.licence.offlineRemaining);

			World.Console("online 0");
			World.Frames(10);
			// Offline, ten frames take between 0.05 and 1 off the remaining time, and the tracking
			// saves the certificate as it goes.
			Assert.InRange(manager.licence.offlineRemaining, 99f, 99.95f);
			var saved = new LicenceCertificate();
			saved.DecodeFromString(manager.licencePreference.DeviceValue);
			// The saved value lies between the live value and 99.95, since the last save may have
			// come one step before the latest decrease.
			Assert.InRange(saved.offlineRemaining, manager.licence.offlineRemaining, 99.95f);
		}
		finally
		{
			manager.offlineTimeTrackingInterval = 60f;
			manager.licencePreference.ClearAll();
		}
	}

	[Fact]
	public void TheConsoleSetsAndReadsOnlineStateAndOfflineTime()
	{
		var manager = Manager();
		// The online command takes true or 0, reports the current state when given no argument,
		// and rejects any other word.
		Assert.Contains("now online", World.Console("online true"));
		Assert.Contains("is online.", World.Console("online"));
		Assert.True(manager.IsOnline());
		Assert.Contains("now offline", World.Console("online 0"));
		Assert.Contains("is offline.", World.Console("online"));
		Assert.Contains("Invalid arguments", World.Console("online maybe"));

		manager.licence = new LicenceCertificate { offlineRemaining = 10 };
		Assert.Contains("remaining: 10", World.Console("offlineTime"));
		// offlineTime can only lower the remaining time: 20 is refused because it is above 10,
		// while 5 is applied.
		Assert.Contains("Can't increase", World.Console("offlineTime 20"));
		Assert.Contains("Offline time remaining: 5", World.Console("offlineTime 5"));
		Assert.Equal(5f, manager.licence.offlineRemaining);
		Assert.Contains("Invalid arguments", World.Console("offlineTime soon"));

		manager.licence.offlineRemaining = float.PositiveInfinity; // unlimited, as the server grants it
		// With unlimited time, a lower value is not applied and the console reports the time as
		// unlimited.
		Assert.Contains("unlimited", World.Console("offlineTime 5"));
		Assert.Equal(float.PositiveInfinity, manager.licence.offlineRemaining);
		// Clears the stored preferences before the next test.
		manager.licencePreference.ClearAll();
	}
}
