using UnityEngine;

/// <summary>
/// Starts the round of the scenario and difficulty chosen in the menu (ScenarioSelectorUI, DifficultySelector);
/// called when the BasicUI screen opens.
/// </summary>
public class ScenarioStarter : MonoBehaviour
{
    // Variables communicated from scenario and difficulty selection
    public GTNavigationIntegerVariable scenarioIndexVariable;
    public GTNavigationStringVariable difficultyVariable;

    public void StartScenario()
    {
        ScenarioImporter.I.StartScenario(scenarioIndexVariable.Value, difficultyVariable.Value);
    }
}
