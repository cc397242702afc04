/*
 * At each round start, writes the scenario collection's per-slot counts for prefab walls, isolatie
 * and gevelstenen into three labels. The labels are not filled before the first round starts.
 */
using UnityEngine;
using TMPro;

public class RatioPanel : MonoBehaviour
{
    public TMP_Text prefabWandenText;
    public TMP_Text isolatieText;
    public TMP_Text gevelstenenText;

    private void Start()
    {
        GameEvents.I.onRoundStarted += OnRoundStarted;
    }

    private void OnRoundStarted()
    {
        prefabWandenText.text = GameState.I.ScenarioCollection.prefabWandenPerSlot.ToString();
        isolatieText.text = GameState.I.ScenarioCollection.isolatiePerSlot.ToString();
        gevelstenenText.text = GameState.I.ScenarioCollection.gevelstenenPerSlot.ToString();
    }
}
