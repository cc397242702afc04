using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MBTutorial : GTSingletonBehaviour<MBTutorial>, IGTOnOverlayShownListener
{
    // Tutorial scripts
    [Header("Tutorial Stories")]
    public GTStoryScriptDefinition intro1;
    public GTStoryPieceDefinition intro_deadline;
    public GTStoryScriptDefinition contracten1;
    public GTStoryPieceDefinition contracten1_1;
    public GTStoryScriptDefinition contracten2;
    public GTStoryScriptDefinition wanden1;
    public GTStoryScriptDefinition wanden2;
    public GTStoryScriptDefinition wanden3;
    public GTStoryPieceDefinition wanden3_4;
    public GTStoryPieceDefinition wanden3_5;
    public GTStoryScriptDefinition wanden4;
    public GTStoryPieceDefinition wanden4_2;
    public GTStoryPieceDefinition wanden4_4;
    public GTStoryPieceDefinition wanden4_5;
    public GTStoryScriptDefinition wanden5;
    public GTStoryPieceDefinition wanden5_2;
    public GTStoryPieceDefinition wanden5_3;
    public GTStoryScriptDefinition wanden6;
    public GTStoryScriptDefinition isolatie1;
    public GTStoryScriptDefinition isolatieFail;
    public GTStoryScriptDefinition gevelstenen1;
    public GTStoryScriptDefinition gevelstenenFail;
    public GTStoryScriptDefinition bouwperiode1;
    public GTStoryScriptDefinition gebeurtenisWanden1;
    public GTStoryPieceDefinition gebeurtenisWanden1_1;
    public GTStoryScriptDefinition gebeurtenisWanden2;
    public GTStoryScriptDefinition gebeurtenisWanden3;
    public GTStoryScriptDefinition gebeurtenisWanden4;
    public GTStoryPieceDefinition gebeurtenisWanden4_1;
    public GTStoryPieceDefinition gebeurtenisWanden4_2;
    public GTStoryScriptDefinition gebeurtenisWanden5;
    public GTStoryScriptDefinition gebeurtenisWanden6;
    public GTStoryScriptDefinition gebeurtenisIsolatie1;
    public GTStoryScriptDefinition gebeurtenisIsolatie2;
    public GTStoryPieceDefinition gebeurtenisIsolatie2_1;
    public GTStoryPieceDefinition gebeurtenisIsolatie2_2;
    public GTStoryScriptDefinition gebeurtenisIsolatie3;
    public GTStoryPieceDefinition gebeurtenisIsolatie3_1;
    public GTStoryPieceDefinition gebeurtenisIsolatie3_2;
    public GTStoryScriptDefinition gebeurtenisIsolatie4;
    public GTStoryScriptDefinition gebeurtenisIsolatie5;
    public GTStoryScriptDefinition gebeurtenisGevelstenen1;
    public GTStoryPieceDefinition gebeurtenisGevelstenen1_1;
    public GTStoryScriptDefinition gebeurtenisGevelstenen2;
    public GTStoryScriptDefinition gebeurtenisGevelstenen3;
    public GTStoryScriptDefinition gebeurtenisGevelstenenFail;
    public GTStoryScriptDefinition outro1;
    public GTStoryScriptDefinition outro2;

    // Scenario stories
    [Header("Scenario Stories")]
    public GTStoryScriptDefinition leveranciersHandleTransport;
    public GTStoryScriptDefinition manualTransport;

    public GTStoryPieceDefinition deadlineStoryPiece;
    
    public GTStoryScriptDefinition tutorialScroll;
    public GTStoryScriptDefinition tutorialFlowCounters;
    public GTStoryScriptDefinition tutorialScheduleHelper;
    public GTStoryPieceDefinition tutorialScheduleHelper_1;
    public GTStoryPieceDefinition tutorialScheduleHelper_2;
    public GTStoryScriptDefinition tutorialAgendaHelper;
    public GTStoryPieceDefinition tutorialAgendaHelper_1;

    // Screens
    [Header("Screens")]
    public GTScreenDefinition gameScreen;
    public GTOverlayDefinition contractShopOverlay;
    public GTOverlayDefinition emailOverlay;
    public GTOverlayDefinition phoneOverlay;
    public GTOverlayDefinition roundStatsOverlay;
    public GTOverlayDefinition investmentShopOverlay;

    // Images
    [Header("Images")]
    public Dictionary<TutorialImage, GameObject> images;
    
    // Tutorial-specific settings
    public float timeScalePortion1 = 1.0f;
    public float timeScalePortion2 = 2.0f;
    public float timeScalePortion3 = 2.0f;
    public float timeScalePortion4 = 4.0f;

    // Instance variables
    private bool isTutorialScenario = false; // Whether the current scenario is the tutorial one, or a normal one
    private bool triggeredStartScenario = false; // Whether the start non-tutorial story has been triggered this round
    
    public enum TutorialImage 
    {
        RoomConstruction,
        IncidentChangesSchedule,
        UnsuccessfulChangesSchedule,
        BuildingOrder,
        Flowcounter,
        FullStorage,
        TruckTypes
    };

    // Called by GTSingletonBehaviour
    protected override void OnSingletonInitialize()
    {
        GTSingletonBehaviour<GTNavigation>.I.AddOnOverlayShownListener(this);
        GTSingletonBehaviour<GameEvents>.I.onRoundStarted += OnRoundStarted;
        GTSingletonBehaviour<GameEvents>.I.onInvestmentShopClosed += OnInvestmentShopClosed;
        GTSingletonBehaviour<GameEvents>.I.onWeekStarted += OnWeekStarted;
        GTSingletonBehaviour<GameEvents>.I.onStartScheduling += OnStartScheduling;
        GTSingletonBehaviour<GameEvents>.I.onContractCapacityRevealed += OnCapacityRevealed;
        GTSingletonBehaviour<GameEvents>.I.onContractScheduleChanged += OnScheduleChanged;
        GTSingletonBehaviour<GameEvents>.I.onStopScheduling += OnStopScheduling;
        GTSingletonBehaviour<GameEvents>.I.onIncidentStarted += OnIncidentStarted;
        GTSingletonBehaviour<GameEvents>.I.onEmailAvailable += OnEmailAvailable;
        GTSingletonBehaviour<GameEvents>.I.onRoundEnded += OnRoundEnded;
        GTSingletonBehaviour<ScheduleUI>.I.scheduleMiddle.GetAgendaHelperRow().onAgendaElementAdded += OnAgendaElementAdded;
    }

    private void OnRoundStarted()
    {
        this.isTutorialScenario = GTSingletonBehaviour<ScenarioImporter>.I.LoadedScenarioCollectionFileName == GTSingletonBehaviour<ScenarioSelectorUI>.I.tutorialPath;
        this.triggeredStartScenario = false;
        this.HideImage();
        
        if (isTutorialScenario)          // Tutorial scenario
        {
            // Disable interactions
            GTSingletonBehaviour<ToolsUI>.I.DisableInteractions();
            
            // Pause the game while the story is triggered, and while the first Monday of the scenario is still building
            GTSingletonBehaviour<GameClock>.I.RequestPause(this);
            GTSingletonBehaviour<GameClock>.I.StartNextDay();
            GTSingletonBehaviour<GameClock>.I.StartNextDay();
            GTSingletonBehaviour<GameClock>.I.StartNextDay();
            GTSingletonBehaviour<GameClock>.I.StartNextDay();
            
            // Set context of deadline story piece
            GTRun.NextFrame(() =>
            {
                intro_deadline.context = GetDeadlineContext();
            });
        
            // Trigger intro 1, and after, enable the last context button
            intro1.Trigger(success => EnableLastContextButton(intro1, success));
        }
        else                            // Regular scenario
        {
            // Enable interactions
            GTSingletonBehaviour<ScheduleUI>.I.EnableInteractions();
            GTSingletonBehaviour<ToolsUI>.I.EnableEmailButton();
            GTSingletonBehaviour<ToolsUI>.I.EnablePhoneButton();

            // Pause the game while the ivestment shop is open
            GTSingletonBehaviour<GameClock>.I.RequestPause(this);
        
            // Update deadline story piece
            GTRun.NextFrame(() =>
            {
                deadlineStoryPiece.arguments = new string[] { GTSingletonBehaviour<GameLocalization>.I.Localize(GTSingletonBehaviour<GameState>.I.ScenarioCollection.deadline) };
                deadlineStoryPiece.context = GetDeadlineContext();
            });

            // Make sure the the start script is triggered, even if the ivestment shop is skipped
            if (!GTSingletonBehaviour<GameState>.I.Scenario.investmentsEnabled)
            {
                OnInvestmentShopClosed();
            }
        }
    }

    private void OnInvestmentShopClosed()
    {
        // Trigger start dialog
        if (!isTutorialScenario && !triggeredStartScenario) 
        {
            // Only trigger this once per round
            triggeredStartScenario = true;
            
            // Trigger the story about who handles the deliveries
            if (GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport) 
            {
                leveranciersHandleTransport.Trigger(success => GTSingletonBehaviour<GameClock>.I.RemovePauseRequest(this));
            } 
            else 
            {
                manualTransport.Trigger(success => GTSingletonBehaviour<GameClock>.I.RemovePauseRequest(this));
            }
        }
    }

    private void OnWeekStarted(int week)
    {
        // Trigger scroll story
        if (!isTutorialScenario && week == 1 && tutorialScroll.IsRunningAllowed())
        {
            GTSingletonBehaviour<GameClock>.I.RequestPause(this);

            tutorialScroll.Trigger(success =>
            {
                GTSingletonBehaviour<GameClock>.I.RemovePauseRequest(this);
            });
        }
    }

    // Called by GTNavigation
    public void OnOverlayShown(GTOverlayDefinition overlay, bool showing)
    {
        if (overlay == contractShopOverlay && showing)
        {
            OnOpeningContractShop();
        }

        if (overlay == contractShopOverlay && !showing)
        {
            OnClosingContractShop();
        }

        if (overlay == phoneOverlay && !showing)
        {
            OnClosingPhone();
        }

        if (overlay == emailOverlay && !showing)
        {
            OnClosingEmail();
        }
    }

    // Triggered by opening the contract shop
    private void OnOpeningContractShop()
    {
        if (isTutorialScenario)
        {
            if (contracten1.IsRunningAllowed())
            {
                contracten1_1.context = GTSingletonBehaviour<ContractShop>.I.GetFirstEntry().GetChooseButton().gameObject;
                contracten1.Trigger();
            }
        }
    }

    // Triggered by closing the contract shop
    private void OnClosingContractShop() 
    {
        if (isTutorialScenario)
        {
            if (contracten2.IsRunningAllowed()) 
            {
                // Only trigger the release note if the player has bought the building material of the first red day (wanden)
                if (GTSingletonBehaviour<GameState>.I.HasContract(ContractType.Leverancier, BuildingMaterial.PrefabWanden)) 
                {
                    Button defaultIsolatieLeverancier = GTSingletonBehaviour<ScheduleUI>.I.GetContractRow(BuildingMaterial.Isolatie, ContractType.Leverancier).GetContractShopButton();
                    Button defaultGevelstenenLeverancier = GTSingletonBehaviour<ScheduleUI>.I.GetContractRow(BuildingMaterial.Gevelstenen, ContractType.Leverancier).GetContractShopButton();
                    GTSingletonBehaviour<ScheduleUI>.I.DisableInteractions(defaultIsolatieLeverancier, defaultGevelstenenLeverancier);
                    contracten2.Trigger();
                }
            }

            // Trigger start scenario after the player has bought contracts for all three building materials
            if (wanden1.IsRunningAllowed() && GTSingletonBehaviour<GameState>.I.HasContract(ContractType.Leverancier, BuildingMaterial.Isolatie) && GTSingletonBehaviour<GameState>.I.HasContract(ContractType.Leverancier, BuildingMaterial.Gevelstenen))
            {
                EnableLastContextButton(wanden1);
                wanden1.Trigger();
            }
        }
        else if (GTSingletonBehaviour<GameState>.I.Scenario != null && GTSingletonBehaviour<GameState>.I.Difficulty.enableScheduleHelper && tutorialScheduleHelper.IsRunningAllowed())
        {
            // Find first Monday of warming up period
            int firstMondayIndex = GTSingletonBehaviour<GameState>.I.GetContractState(ContractType.Arbeidskracht, BuildingMaterial.PrefabWanden).GetFullSchedule().FindIndex(scheduled => scheduled > 0);

            // Set context of schedule helper story pieces to the first Monday of warming up period
            ContractRowMiddle contractRowWanden = GTSingletonBehaviour<ScheduleUI>.I.GetContractRowMiddle(BuildingMaterial.PrefabWanden, ContractType.Arbeidskracht);
            tutorialScheduleHelper_1.context = contractRowWanden.GetContractRowEntry(new Date(firstMondayIndex)).gameObject;
            tutorialScheduleHelper_2.context = tutorialScheduleHelper_1.context;

            // Pause the game while the schedule helper story is shown
            GTSingletonBehaviour<GameClock>.I.RequestPause(this);
            tutorialScheduleHelper.Trigger(success =>
            {
                GTSingletonBehaviour<GameClock>.I.RemovePauseRequest(this);
            });
        }
    }

    // Triggered by first-time scheduling a contract
    private void OnStartScheduling(ContractState contractState)
    {
        if (isTutorialScenario)
        {
            ContractRowMiddle contractRowMiddle = GTSingletonBehaviour<ScheduleUI>.I.GetContractRowMiddle(contractState.Contract.buildingMaterial, contractState.Contract.contractType);
            ContractRowMiddle contractRowMiddleMannen = GTSingletonBehaviour<ScheduleUI>.I.GetContractRowMiddle(contractState.Contract.buildingMaterial, ContractType.Arbeidskracht);

            if (wanden2.IsRunningAllowed())
            {
                // Set context of story pieces
                wanden3_4.context = contractRowMiddleMannen.GetContractRowEntry(new Date(0, Weekday.Tuesday)).gameObject;
                wanden3_5.context = contractRowMiddle.GetContractRowEntry(new Date(0, Weekday.Monday)).plusButtonButton.gameObject;
                wanden4_2.context = contractRowMiddleMannen.GetContractRowEntry(new Date(0, Weekday.Friday)).gameObject;
                wanden4_4.context = contractRowMiddle.GetContractRowEntry(new Date(0, Weekday.Tuesday)).gameObject;
                wanden4_5.context = contractRowMiddle.GetContractRowEntry(new Date(0, Weekday.Wednesday)).plusButtonButton.gameObject;
                wanden5_2.context = contractRowMiddleMannen.GetContractRowEntry(new Date(1, Weekday.Tuesday)).gameObject;
                wanden5_3.context = contractRowMiddle.GetContractRowEntry(new Date(0, Weekday.Friday)).plusButtonButton.gameObject;
            
                // Disable further interaction
                GTSingletonBehaviour<ScheduleUI>.I.DisableInteractions();

                // Trigger story 2
                wanden2.Trigger(success => 
                {
                    if (success && contractState.IsCapacityRevealed(new Date(0, Weekday.Friday))) 
                    {
                        TriggerWanden3();
                    }                
                });
            }

            if (gebeurtenisWanden4.IsRunningAllowed())
            {
                gebeurtenisWanden4_1.context = contractRowMiddleMannen.GetContractRowEntry(new Date(0, Weekday.Friday)).gameObject;
                gebeurtenisWanden4_2.context = contractRowMiddle.GetContractRowEntry(new Date(0, Weekday.Thursday)).plusButtonButton.gameObject;
                EnableLastContextButton(gebeurtenisWanden4);
                gebeurtenisWanden4.Trigger();
            }
            
            if (gebeurtenisIsolatie3.IsRunningAllowed())
            {
                gebeurtenisIsolatie3_1.context = contractRowMiddleMannen.GetContractRowEntry(new Date(1, Weekday.Wednesday)).gameObject;
                gebeurtenisIsolatie3_2.context = contractRowMiddleMannen.GetContractRowEntry(new Date(1, Weekday.Thursday)).gameObject;

                // Disable interactions except the arrows that clash with the planning from the incident
                Button minusButton = contractRowMiddleMannen.GetContractRowEntry(new Date(1, Weekday.Wednesday)).minusButtonButton;
                Button plusButton = contractRowMiddleMannen.GetContractRowEntry(new Date(1, Weekday.Thursday)).plusButtonButton;
                GTSingletonBehaviour<ScheduleUI>.I.DisableInteractions(minusButton, plusButton);
                gebeurtenisIsolatie3.Trigger();
            }
        }
    }

    // Triggered by capacity revealing of first Friday (after story 2)
    private void OnCapacityRevealed(ContractState contractState, Date date, int capacity)
    {
        if (isTutorialScenario && date == new Date(0, Weekday.Friday))
        {
            TriggerWanden3();
        }
    }

    private void TriggerWanden3()
    {
        // Wait a frame, so the arrows are updated
        GTRun.NextFrame(() =>
        {
            // Trigger story 3
            if (wanden3.IsRunningAllowed())
            {
                EnableLastContextButton(wanden3);
                wanden3.Trigger();
            }
        });
    }

    // Triggered by changing the schedule of a contract
    private void OnScheduleChanged(ContractState contractState, Date date, int newScheduled)
    {
        if (isTutorialScenario)
        {
            // Trigger story 4 when the rooms of the first red day are on the capacity
            if (date == new Date(0, Weekday.Monday) && newScheduled == 5 && wanden4.IsRunningAllowed())
            {
                EnableLastContextButton(wanden4);
                wanden4.Trigger();
            }
            
            // Trigger story 5 when the rooms of the second red day are on the capacity
            if (date == new Date(0, Weekday.Wednesday) && newScheduled == 5 && wanden5.IsRunningAllowed())
            {
                EnableLastContextButton(wanden5);
                wanden5.Trigger();
            }
            
            // Trigger story 6 when the rooms of the third red day are on the capacity
            if (date == new Date(0, Weekday.Friday) && newScheduled == 5 && wanden6.IsRunningAllowed())
            {
                EnableLastContextButton(wanden6);
                wanden6.Trigger();
            }
            
            // Trigger story 7 when the rooms of the red day of the first incident are on the capacity
            if (date == new Date(0, Weekday.Thursday) && newScheduled == 5 && gebeurtenisWanden5.IsRunningAllowed())
            {
                EnableLastContextButton(gebeurtenisWanden5);
                gebeurtenisWanden5.Trigger();
            }
            
            // Trigger story 10 when the rooms of the red day of the second incident are on the capacity (which is different because there are no spaces on Monday)
            if (gebeurtenisIsolatie4.IsRunningAllowed())
            {
                ContractState stateIsolatie = GTSingletonBehaviour<GameState>.I.GetContractState(ContractType.Arbeidskracht, BuildingMaterial.Isolatie);
                if (stateIsolatie.GetScheduleAt(new Date(1, Weekday.Wednesday)) == 0 && stateIsolatie.GetScheduleAt(new Date(1, Weekday.Thursday)) == 4)
                {
                    EnableLastContextButton(gebeurtenisIsolatie4);
                    gebeurtenisIsolatie4.Trigger();
                }
            }
        }
    }

    // Triggered by stopping rescheduling a contract
    private void OnStopScheduling(ContractState contractState)
    {
        if (isTutorialScenario) 
        {
            if (isolatie1.IsRunningAllowed())
            {
                // Press on the REVIEW button
                GTRun.NextFrame(() => 
                {
                    EnableLastContextButton(isolatie1, true, true);
                    isolatie1.Trigger();        
                });
            }
            if (gevelstenen1.IsRunningAllowed())
            {
                // Press on the REVIEW button
                GTRun.NextFrame(() => 
                {
                    // Check if the schedule is done properly
                    if (!VerifySchedule(BuildingMaterial.Isolatie))
                    {
                        EnableLastContextButton(isolatieFail, true, true);
                        isolatieFail.Trigger();
                        return;
                    }
                    
                    EnableLastContextButton(gevelstenen1, true, true);
                    gevelstenen1.Trigger();
                });
            }
            if (bouwperiode1.IsRunningAllowed())
            {
                // Press on the START BUILDING button
                GTRun.NextFrame(() => 
                {
                    // Check if the schedule is done properly
                    if (!VerifySchedule(BuildingMaterial.Gevelstenen))
                    {
                        EnableLastContextButton(gevelstenenFail, true, true);
                        gevelstenenFail.Trigger();
                        return;
                    }
                    
                    GTSingletonBehaviour<ScheduleUI>.I.DisableInteractions(null);
                    bouwperiode1.Trigger(success =>
                    {
                        if (success)
                        {
                            GTSingletonBehaviour<ToolsUI>.I.EnableEmailButton();
                            GTSingletonBehaviour<ToolsUI>.I.EnablePhoneButton();
                            GTSingletonBehaviour<GameClock>.I.StartNextDay();
                            GTSingletonBehaviour<GameClock>.I.TimeScale = timeScalePortion1;
                            GTSingletonBehaviour<GameClock>.I.RemovePauseRequest(this);
                        }
                    });
                });
            }
            if (gebeurtenisWanden6.IsRunningAllowed())
            {
                gebeurtenisWanden6.Trigger(success =>
                {
                    GTSingletonBehaviour<GameClock>.I.TimeScale = timeScalePortion2;
                    GTSingletonBehaviour<GameClock>.I.RemovePauseRequest(this);
                });
            }
            if (gebeurtenisIsolatie5.IsRunningAllowed())
            {
                gebeurtenisIsolatie5.Trigger(success =>
                {
                    GTSingletonBehaviour<GameClock>.I.TimeScale = timeScalePortion3;
                    GTSingletonBehaviour<GameClock>.I.RemovePauseRequest(this);
                });
            }
            if (outro1.IsRunningAllowed())
            {
                // Press on the START BUILDING button
                GTRun.NextFrame(() => 
                {
                    // Check if the schedule is done properly
                    if (!VerifySchedule(BuildingMaterial.Gevelstenen))
                    {
                        EnableLastContextButton(gebeurtenisGevelstenenFail, true, false);
                        gebeurtenisGevelstenenFail.Trigger();
                        return;
                    }
                    
                    outro1.Trigger(success =>
                    {
                        if (success)
                        {
                            GTSingletonBehaviour<GameClock>.I.TimeScale = timeScalePortion4;
                            GTSingletonBehaviour<GameClock>.I.RemovePauseRequest(this);
                        }
                    });
                });
            }
        }
        else if (GTSingletonBehaviour<GameState>.I.Difficulty.enableFlow && GTSingletonBehaviour<GameState>.I.Difficulty.enableFlowCounters && contractState.Contract.contractType == ContractType.Leverancier && tutorialFlowCounters.IsRunningAllowed())
        {
            // Trigger flowcounters story
            GTSingletonBehaviour<GameClock>.I.RequestPause(this);
            
            tutorialFlowCounters.Trigger(success => 
            {
                GTSingletonBehaviour<GameClock>.I.RemovePauseRequest(this);
            });
        }
    }

    // Verify whether the schedule is built without problems at the end of the tutorial
    private bool VerifySchedule(BuildingMaterial buildingMaterial)
    {
        GameStateDayPrediction lastPlanningDay = GTSingletonBehaviour<GameState>.I.Prediction.GetDayPrediction(new Date(GTSingletonBehaviour<GameClock>.I.TotalBuildDays - 1));
        return lastPlanningDay.BuildingState.GetPlaced(buildingMaterial) == 15 && lastPlanningDay.StoredAfterBuilding.GetStored(buildingMaterial) == 0;
    }
    
    // Triggered by incident starting
    private void OnIncidentStarted(IncidentState incidentState) 
    {
        if (isTutorialScenario)
        {
            // Trigger story about first incident (which already happened when scheduling is first started)
            if (gebeurtenisWanden1.IsRunningAllowed() && incidentState.Incident.contracts[0].buildingMaterial == BuildingMaterial.PrefabWanden)
            {
                // Trigger story during holidays
                GTRun.Delayed(2f, () =>
                {
                    ContractRowMiddle contractRow = GTSingletonBehaviour<ScheduleUI>.I.GetContractRowMiddle(BuildingMaterial.PrefabWanden, ContractType.Leverancier);
                    gebeurtenisWanden1_1.context = contractRow.GetContractRowEntry(new Date(0, Weekday.Wednesday)).gameObject;
                    CloseEmailAndPhoneOverlay();
                    GTSingletonBehaviour<GameClock>.I.RequestPause(this);
                    
                    EnableLastContextButton(gebeurtenisWanden1);
                    gebeurtenisWanden1.Trigger();
                });
            }
            
            // Trigger the story about week 3 (which already happend when the planning is built, and the second week of house Gevelstenen has started)
            if (gebeurtenisGevelstenen1.IsRunningAllowed() && incidentState.Incident.contracts[0].buildingMaterial == BuildingMaterial.Gevelstenen)
            {
                // Trigger story during holidays
                GTRun.Delayed(2f, () =>
                {
                    ContractRowMiddle contractRow = GTSingletonBehaviour<ScheduleUI>.I.GetContractRowMiddle(BuildingMaterial.Gevelstenen, ContractType.Leverancier);
                    gebeurtenisGevelstenen1_1.context = contractRow.GetContractRowEntry(incidentState.StartDate).gameObject;
                    CloseEmailAndPhoneOverlay();
                    GTSingletonBehaviour<GameClock>.I.RequestPause(this);
                    
                    EnableLastContextButton(gebeurtenisGevelstenen1);
                    gebeurtenisGevelstenen1.Trigger();
                });
            }
        }
    }

    // Trigerred by closing the phone
    private void OnClosingPhone()
    {
        if (isTutorialScenario)
        {
            // Trigger story 2 of the houseWanden
            if (gebeurtenisWanden2.IsRunningAllowed())
            {
                EnableLastContextButton(gebeurtenisWanden2);
                gebeurtenisWanden2.Trigger();
            }
            
            // Trigger story 3 of the houseWanden
            if (gebeurtenisWanden3.IsRunningAllowed())
            {
                EnableLastContextButton(gebeurtenisWanden3);
                gebeurtenisWanden3.Trigger();
            }
            
            // Trigger story 3 of the gevelstenen
            if (gebeurtenisGevelstenen3.IsRunningAllowed())
            {
                GTSingletonBehaviour<GameState>.I.GetContractState(ContractType.Leverancier, BuildingMaterial.Gevelstenen).SetCapacityAt(new Date(2, Weekday.Tuesday), 5);
                EnableLastContextButton(gebeurtenisGevelstenen3, true, true);
                gebeurtenisGevelstenen3.Trigger();
            }
        }
    }

    // Triggered by email becoming available
    private void OnEmailAvailable(Email email)
    {
        // Trigger story 1 of the house Isolatie (which already happened, and the second week, third step starts)        
        if (isTutorialScenario && gebeurtenisIsolatie1.IsRunningAllowed())
        {
            // Trigger story during holidays
            GTRun.Delayed(2f, () =>
            {
                // Close email, the email is available after it is closed
                CloseEmailAndPhoneOverlay();
                GTSingletonBehaviour<GameClock>.I.RequestPause(this);
                GTSingletonBehaviour<ToolsUI>.I.EnableEmailButton();
                gebeurtenisIsolatie1.Trigger();
            });
        }
    }

    // Triggered by closing the email overlay
    private void OnClosingEmail()
    {
        if (isTutorialScenario)
        {
            // Trigger story 2 of the house Isolatie
            if (gebeurtenisIsolatie2.IsRunningAllowed())
            {
                // Set context of story pieces
                ContractRowMiddle contractMiddleArbeidskracht = GTSingletonBehaviour<ScheduleUI>.I.GetContractRowMiddle(BuildingMaterial.Isolatie, ContractType.Arbeidskracht);
                ContractRowMiddle contractMiddleLeverancier = GTSingletonBehaviour<ScheduleUI>.I.GetContractRowMiddle(BuildingMaterial.Isolatie, ContractType.Leverancier);
                gebeurtenisIsolatie2_1.context = contractMiddleLeverancier.GetContractRowEntry(new Date(1, Weekday.Tuesday)).gameObject;
                gebeurtenisIsolatie2_2.context = contractMiddleArbeidskracht.GetContractRowEntry(new Date(1, Weekday.Wednesday)).gameObject;
                
                EnableLastContextButton(gebeurtenisIsolatie2);
                gebeurtenisIsolatie2.Trigger();
            }
            
            // Trigger story 2 of the house Gevelstenen
            if (gebeurtenisGevelstenen2.IsRunningAllowed())
            {
                EnableLastContextButton(gebeurtenisGevelstenen2);
                gebeurtenisGevelstenen2.Trigger();
            }
        }
    }

    private void OnAgendaElementAdded(AgendaHelperEntry helperEntry, AgendaHelperEntry.AgendaElement element)
    {
        // Only trigger the story during schedule UI, and only once
        if (!isTutorialScenario && !GTSingletonBehaviour<GTNavigation>.I.IsOverlayOpened(investmentShopOverlay) && tutorialAgendaHelper.IsRunningAllowed()) 
        {
            tutorialAgendaHelper_1.context = helperEntry.gameObject;
            tutorialAgendaHelper.Trigger();
        }
    }

    // Triggered by the roun ending
    private void OnRoundEnded(RoundStats stats)
    {
        if (isTutorialScenario)
        {
            outro2.Trigger();
        }
    }

    // Disable all images except the given one
    public void ShowImage(TutorialImage image)
    {
        foreach (KeyValuePair<TutorialImage, GameObject> entry in images)
        {
            entry.Value.SetActive(entry.Key == image);
        }
    }

    // Useful to be accessible from GTStoryScriptDefinitions
    public void ShowRoomConstructionImage()
    {
        ShowImage(TutorialImage.RoomConstruction);
    }

    public void ShowIncidentChangesScheduleImage()
    {
        ShowImage(TutorialImage.IncidentChangesSchedule);
    }

    public void ShowUnsuccessfulChangesScheduleImage()
    {
        ShowImage(TutorialImage.UnsuccessfulChangesSchedule);
    }

    public void ShowBuildingOrderImage()
    {
        ShowImage(TutorialImage.BuildingOrder);
    }

    public void ShowFlowcounterImage()
    {
        ShowImage(TutorialImage.Flowcounter);
    }
    
    public void ShowFullStorageImage()
    {
        ShowImage(TutorialImage.FullStorage);
    }

    public void ShowTruckTypesImage()
    {
        ShowImage(TutorialImage.TruckTypes);
    }

    // Disable all images
    public void HideImage()
    {
        foreach (KeyValuePair<TutorialImage, GameObject> entry in images)
        {
            entry.Value.SetActive(false);
        }
    }

    // Enable the context button of the last story piece of the given tutorial
    // If enableAllPlanningDays is true, enable all planning days, not only the DISABLED ones
    private void EnableLastContextButton(GTStoryScriptDefinition tutorial, bool success = true, bool enableAllPlanningDays = false)
    {
        if (!success) return;
        
        GameObject context = tutorial.storyPieces.Last().context;
        if (enableAllPlanningDays) 
        {
            GTSingletonBehaviour<ScheduleUI>.I.DisableInteractionsExceptMiddleEntries(context.GetComponent<Button>());
        }
        else
        {
            GTSingletonBehaviour<ScheduleUI>.I.DisableInteractions(context.GetComponent<Button>());
        }
    }

    // Get the deadline context from the schedule UI
    private GameObject GetDeadlineContext()
    {
        return GTSingletonBehaviour<ScheduleUI>.I.scheduleMiddle.GetDayIndicatorsRow().GetEntry(GTSingletonBehaviour<GameState>.I.ScenarioCollection.deadline).gameObject;
    }

    private void CloseEmailAndPhoneOverlay()
    {
        if (emailOverlay.isOpen) 
        {
            GTSingletonBehaviour<GTNavigation>.I.CloseOverlay(emailOverlay, true);
        }

        if (phoneOverlay.isOpen)
        {
            GTSingletonBehaviour<GTNavigation>.I.CloseOverlay(phoneOverlay, true);
        }
    }
}
