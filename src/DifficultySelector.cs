using System;
using UnityEngine;
using UnityEngine.UI;

public class DifficultySelector : MonoBehaviour
{
    
    // Prefabs
    public GameObject difficultyButtonPrefab;
    
    // References
    public Transform buttonParent;                  // Parent that holds the buttons that spawn in
    public RectTransform panel;                     // Panel that can hold the 2 difficulty buttons side by side
    
    // Overlay
    public GTOverlayDefinition difficultyOverlay;   // Overlay containing the difficulty selector, set in inspector
    
    // Screen
    public GTScreenDefinition basicUIScreen;        // The screen opened when ANY difficulty is selected
    
    // Variables that are communicated from scenario selection to difficulty selection
    public GTNavigationIntegerVariable scenarioIndexVariable;         // Set when a scenario is selected that has more than one difficulty
    public GTNavigationStringVariable difficultyVariable;             // Set when a difficulty is selected     -> communicated to BasicUIScreen
    
    /// <summary>
    /// Check which scenario is selected and spawn in buttons for all difficulties
    /// <br></br>
    /// If there is only one difficulty, skip this screen and continue with that difficulty
    /// </summary>
    public void OnOpens()
    {
        // If scenario index is not valid, warn the user... this just shouldn't occur, makes debugging easier
        if(scenarioIndexVariable.Value >= ScenarioImporter.I.ScenarioCollection.scenarios.Count) {
            GTPopup.ShowWarningPopup($"ScenarioCollection does not have a scenario with index {scenarioIndexVariable.Value}");
            return;
        }
            
        // Find list of difficulties
        Scenario scenario = ScenarioImporter.I.ScenarioCollection.scenarios[scenarioIndexVariable.Value];
        var difficulties = scenario.difficulties;
        
        // Destroy all buttons
        foreach(Transform child in buttonParent) {
            Destroy(child.gameObject);
        }
        
        // Check number of difficulties: if only one difficulty, skip this screen
        if(difficulties.Count == 1) {
            GTRun.NextFrame( () => {
                
                // If the warning popup is still active... the mission requirements were not met
                // In this case, the screen must not be skipped, the player should be given the opportunity to start the building mission
                if(GTPopup.IsPopupActive()) {
                    GTSingletonBehaviour<GTNavigation>.I.CloseOverlay(difficultyOverlay, true);
                    
                } else {
                    // Otherwise, continue to the selected scenario
                    SelectDifficulty(difficulties[0]);
                }
            });
            
        } else {
            // Spawn in all buttons
            foreach(Difficulty difficulty in difficulties) {
                GameObject button = Instantiate(difficultyButtonPrefab, buttonParent);
                
                // Setup the button
                button.GetComponent<DifficultyButton>().Setup(this, difficulty);
            }
        
            // Rebuild the layout
            GTRun.NextFrame(() => {  LayoutRebuilder.MarkLayoutForRebuild(panel); } );
        }
    }
    
    /// <summary>
    /// Opens the BasicUI screen
    /// </summary>
    public void SelectDifficulty(Difficulty difficulty) {
        difficultyVariable.Value = difficulty.name;
        LoadingUI.I.NavigateToScreen(basicUIScreen);
    }
    
}
