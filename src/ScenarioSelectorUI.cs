using UnityEngine;
using Newtonsoft.Json;
using GameToolkit.Localization;

public class ScenarioSelectorUI : GTSingletonBehaviour<ScenarioSelectorUI>, LicenceManager.Listener
{
    // Path to the scenario collection, tutorial scenario and test scenario
    public string scenarioPath = "ScenarioCollection.json";
    public string tutorialPath = "TutorialScenario.json";
    public string testPath = "TestScenario.json";

    // Overlays
    public GTOverlayDefinition difficultySelectorOverlay; // Overlay containing the difficulty selector
    public GTOverlayDefinition licenceInfoOverlay;        // Overlay containing the licence info screen

    // Variables to interact with other screens
    public GTNavigationBoolVariable licenceActive;                    // Whether the licence is valid          - set by the licence listener callbacks
    public GTNavigationIntegerVariable scenarioIndexVariable;         // Which scenario was selected           - set when a scenario is selected, read by DifficultySelector

    /// <summary>
    /// Singleton initializer
    /// </summary>
    protected override void OnSingletonInitialize()
    {
        
    }

    /// <summary>
    /// Add the ScenarioSelector as listener to the LicenceManager
    /// </summary>
    protected override void OnSingletonBegin()
    {
        LicenceManager.AddListener(this);
    }
    
    /// <summary>
    /// Load the scenario
    /// </summary>
    public void StartScenario(int scenarioIndex) {
        ScenarioImporter.I.LoadScenarioCollection(scenarioPath, () => {
            scenarioIndexVariable.Value = scenarioIndex;
            GTSingletonBehaviour<GTNavigation>.I.ShowOverlay(difficultySelectorOverlay);
            
        });
        
    }
    
    /// <summary>
    /// Load the tutorial scenario
    /// </summary>
    public void StartTutorial() {
        ScenarioImporter.I.LoadScenarioCollection(tutorialPath, () => {
            GTSingletonBehaviour<GTStory>.I.ResetProgress();
            scenarioIndexVariable.Value = 0;
            GTSingletonBehaviour<GTNavigation>.I.ShowOverlay(difficultySelectorOverlay);
        });
    }

    /// <summary>
    /// Load the test scenario
    /// </summary>
    public void StartTestScenario(int scenarioIndex) {
        ScenarioImporter.I.LoadScenarioCollection(testPath, () => {
            scenarioIndexVariable.Value = scenarioIndex;
            GTSingletonBehaviour<GTNavigation>.I.ShowOverlay(difficultySelectorOverlay);
        });
    }

    /// <summary>
    /// Opens the overlay containing the information about the licences.
    /// </summary>
    public void OnOpenLicenceOverlayClicked()
    {
        GTSingletonBehaviour<GTNavigation>.I.ShowOverlay(licenceInfoOverlay);
    }

    /// <summary>
    /// Called by LicenceListeners when the licence should be updated.
    /// </summary>
	public void OnLicenceLoaded(LicenceCertificate licence)
	{
        UpdateLicenceActiveVariable(licence);
	}

    /// <summary>
    /// Called when a licence is about to be saved. Is used to update the licence active variable.
    /// </summary>
	public void DoBeforeLicenceSave(LicenceCertificate licence)
	{
        UpdateLicenceActiveVariable(licence);
	}

	/// <summary>
	/// Called when the server sent a response for a levelsActivation.
	/// </summary>
	public void OnLicenceResponseRetrieved(LicenceCertificate licence, LicenceActivationResponse response)
	{
        UpdateLicenceActiveVariable(licence);
	}
    
    /// <summary>
    /// Called when a connection to the server failed.
    /// </summary>
	public void OnLicenceServerConnectionFailed()
	{
	}
	
    /// <summary>
    /// Updates the (NavigationManager) variable to reflect whether the licence is valid.
    /// </summary>
	private void UpdateLicenceActiveVariable(LicenceCertificate licence)
	{
        bool licenceActiveValue = licence.IsValid();
        licenceActive.Value = licenceActiveValue;
    }
}
