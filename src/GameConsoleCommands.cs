/*
 * Registers debug commands with SmartConsole that pause and rescale the GameClock, print the date,
 * skip to the next day, launch scenarios, and change storage, building and email state directly.
 * Each handler receives the whole command line and splits it on whitespace, so parts[0] is the
 * command name and the arguments start at parts[1]. Most handlers check the argument count and the
 * parse results and return early with a log message instead of acting.
 */
using System;
using UnityEngine;

public class GameConsoleCommands : MonoBehaviour {
	private GameClock clock;
	private GameState state;
	
	private void Awake() {
		clock = GameClock.I;
		state = GameState.I;
		
		SmartConsole.RegisterCommand("pause", "pauses the simulation clock", PauseSimulation);
		SmartConsole.RegisterCommand("unpause", "unpauses the simulation clock", UnpauseSimulation);
		SmartConsole.RegisterCommand("timescale", "show/set the current clock time scale", SetTimeScale);
		
		SmartConsole.RegisterCommand("date", "show current date", GetDate);
		SmartConsole.RegisterCommand("week", "show current week", GetWeek);
		SmartConsole.RegisterCommand("day", "show current day", GetDay);
		
		SmartConsole.RegisterCommand("nextday", "trigger the next day", StartNextDay);
		
		SmartConsole.RegisterCommand("scenario", "[index]: launch scenario with given index", StartScenario);
		
		SmartConsole.RegisterCommand("addstorage", "[prefabWanden/isolatie/gevelstenen] [count]: adds materials to storage", AddToStorage);
		SmartConsole.RegisterCommand("removestorage", "[prefabWanden/isolatie/gevelstenen]: removes one unit of material from storage", RemoveFromStorage);

		SmartConsole.RegisterCommand("blockstorage", "[index]: blocks a storage slot", BlockStorage);
		SmartConsole.RegisterCommand("unblockstorage", "[index]: unblocks a storage slot", UnblockStorage);
		
		SmartConsole.RegisterCommand("construct", "[prefabWanden/isolatie/gevelstenen]: places a unit in the building, if allowed", Construct);
			
		SmartConsole.RegisterCommand("addemail", "sends a test email", AddEmail);

		SmartConsole.RegisterCommand("test", Test);
	}

	private void Test(string args) {
		string[] parts = args.Split();
		// Prints which week a day index given as the first argument falls in. With 5 days per
		// week, 12 gives floor(2.4) = 2 and -1 gives -1, so the floor keeps negative days in
		// negative weeks.
		print(Mathf.FloorToInt(int.Parse(parts[1]) / (float)Date.DaysInAWeek));
	}

	private void PauseSimulation(string args) {
		// Uses this component as the requester, so repeated pause commands add one request only,
		// and unpause removes just that one. The clock stays paused while any other request
		// remains.
		clock.RequestPause(this);
		Debug.Log("Pausing");
	}

	private void UnpauseSimulation(string args) {
		clock.RemovePauseRequest(this);
		Debug.Log("Unpausing");
	}

	private void SetTimeScale(string args) {
		string[] parts = args.Split();
		// With only the command name the current scale is shown; a non-numeric value is ignored
		// without a message.
		if (parts.Length == 1) {
			Debug.Log("Time scale is " + clock.TimeScale);
			return;
		}
		
		if (!float.TryParse(parts[1], out var timeScale)) {
			return;
		}
		
		// Takes effect on the next Update. StartWorkload, StopWorkload or the start of the
		// execution phase can overwrite it later.
		clock.TimeScale = timeScale;
		Debug.Log("Setting time scale to " + clock.TimeScale);
	}

	private void GetDate(string args) {
		Debug.Log("Date is " + clock.Date);
	}

	private void GetWeek(string args) {
		Debug.Log("Week is " + clock.Date.Week);
	}

	private void GetDay(string args) {
		Debug.Log("Day is " + clock.Date.Day);
	}

	private void StartNextDay(string args) {
		clock.StartNextDay();
	}

	private void StartScenario(string args) {
		string[] parts = args.Split();
		Debug.Log(args);
		// Needs both an index and a second argument, which is passed to StartScenario as typed;
		// with fewer arguments the current scenario ID is printed instead.
		if (parts.Length < 3) {
			Debug.Log("Current scenario index is " + ScenarioImporter.I.ScenarioID);
			return;
		}
		if (int.TryParse(parts[1], out var number)) {
			ScenarioImporter.I.StartScenario(number, parts[2]);
			Debug.Log("Loading scenario with INDEX " + ScenarioImporter.I.ScenarioID);
			return;
		}
		Debug.Log("Argument not a number or a valid command");
	}

	private void AddToStorage(string args) {
		string[] parts = args.Split();
		if (parts.Length < 3) {
			Debug.Log("Need two parameters: [prefabWanden/isolatie/gevelstenen] [count]");
			return;
		}
		// Material names are matched case-insensitively against BuildingMaterial, and
		// Enum.TryParse also accepts numeric strings.
		if (!Enum.TryParse(parts[1], true, out BuildingMaterial buildingMaterial)) {
			Debug.Log("First parameter should be one of prefabWanden/isolatie/gevelstenen");
			return;
		}
		if (!int.TryParse(parts[2], out int count)) {
			Debug.Log("Argument not a number or a valid command: " + parts[2]);
			return;
		}
		
		GameState.I.StorageState.Add(buildingMaterial, count);
		Debug.Log($"Added {count} {buildingMaterial} to storage");
	}

	private void RemoveFromStorage(string args) {
		string[] parts = args.Split();
		if (parts.Length < 2) {
			Debug.Log("Need one parameter: [prefabWanden/isolatie/gevelstenen]");
			return;
		}
		if (!Enum.TryParse(parts[1], true, out BuildingMaterial buildingMaterial)) {
			Debug.Log("Parameter should be one of prefabWanden/isolatie/gevelstenen");
			return;
		}
		
		GameState.I.StorageState.Remove(buildingMaterial);
		Debug.Log($"Removed one unit of {buildingMaterial} from storage");
	}

	private void BlockStorage(string args) {
		string[] parts = args.Split();
		if (parts.Length < 2) {
			Debug.Log("Need one parameter: [index]");
			return;
		}
		if (!int.TryParse(parts[1], out var index)) {
			Debug.Log("Argument not a number or a valid command: " + parts[1]);
			return;
		}
		GameState.I.StorageState.BlockSlot(index);
		Debug.Log($"Blocked storage slot {index}");
	}

	private void UnblockStorage(string args) {
		string[] parts = args.Split();
		if (parts.Length < 2) {
			Debug.Log("Need one parameter: [index]");
			return;
		}
		if (!int.TryParse(parts[1], out var index)) {
			Debug.Log("Argument not a number or a valid command: " + parts[1]);
			return;
		}
		GameState.I.StorageState.UnblockSlot(index);
		Debug.Log($"Unblocked storage slot {index}");
	}
	
	
	private void Construct(string args) {
		string[] parts = args.Split();
		if (parts.Length < 2) {
			Debug.Log("Need one parameter: [prefabWanden/isolatie/gevelstenen]");
			return;
		}
		if (!Enum.TryParse(parts[1], true, out BuildingMaterial buildingMaterial)) {
			Debug.Log("Parameter should be one of prefabWanden/isolatie/gevelstenen");
			return;
		}
		GameState.I.BuildingState.TryToPlace(buildingMaterial);
		// This line is logged whatever the outcome of TryToPlace.
		Debug.Log($"Placed a unit of {buildingMaterial} in the building");
	}

	private void AddEmail(string args) {
		Email testEmail = new Email {
			title = "Test email!",
			message = "Testing the email system!",
			sender = "Me",
			emailType = EmailType.Personal
		};
		// Raised straight on the event, so listeners handle it like any other email; nothing
		// happens if there are no subscribers.
		GameEvents.I.onEmailAvailable?.Invoke(testEmail);
	}
}
