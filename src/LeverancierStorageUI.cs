/*
 * Shows a stored count for every building material and animates supplier deliveries for
 * PrefabWanden, Isolatie and Gevelstenen. Each storage-change event sets a target for its
 * material. An increase starts that material's smoke while the shown count waits; a decrease or
 * equal value updates the count at once without the effect. As the day part passes 80, 85 and 90
 * percent, PrefabWanden, Isolatie and Gevelstenen in turn jump to their targets and stop smoking.
 * Morning and evening starts flush pending targets and stop all smoke. When suppliers handle
 * transport, midday replays the predicted transport as deliveries and evening empties the three
 * stores.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using TMPro;

public class LeverancierStorageUI : SerializedMonoBehaviour
{
  /// <summary>
  /// Must hold an entry for every BuildingMaterial value, because OnRoundStarted writes a label for
  /// each enum value.
  /// </summary>
  public Dictionary<BuildingMaterial, TMP_Text> materialCountTexts;

  public GTCanvasParticleSystem wandenSmoke;
  public GTCanvasParticleSystem isolatieSmoke;
  public GTCanvasParticleSystem gevelstenenSmoke;

  public GTJuiceDefinition storageChangeEffect;

  /// <summary>
  /// Set by every storage change; cleared by Stop or once Gevelstenen reaches its target.
  /// </summary>
  private bool active;
  /// <summary>
  /// Targets come from storage events and current values are what the labels show; a difference
  /// marks a reveal still pending.
  /// </summary>
  private int targetWandenScore;
  private int currentWandenScore;
  private int targetIsolatieScore;
  private int currentIsolatieScore;
  private int targetGevelstenenScore;
  private int currentGevelstenenScore;


  private void Awake()
  {
    GTSingletonBehaviour<GameEvents>.I.onRoundStarted += OnRoundStarted;

    GTSingletonBehaviour<GameEvents>.I.onMorningStarted += OnMorningStarted;
    GTSingletonBehaviour<GameEvents>.I.onMiddayStarted += OnMiddayStarted;
    GTSingletonBehaviour<GameEvents>.I.onEveningStarted += OnEveningStarted;

    GTSingletonBehaviour<GameEvents>.I.onDayPartProgress += OnDayPartProgress;

    GTSingletonBehaviour<GameEvents>.I.onLeverancierStorageChanged +=
      OnLeverancierStorageChanged;
  }

  private void OnRoundStarted()
  {
    foreach (BuildingMaterial material in
             Enum.GetValues(typeof(BuildingMaterial)))
    {
      // A round start zeroes every label without playing the effect.
      SetStorageValue(material, 0, false);
    }
  }

  private void OnMorningStarted(Date date)
  {
    Stop();
  }

  private void OnEveningStarted(Date date)
  {
    if (GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport)
    {
      // Example: with a PrefabWanden target of 5 this reports 5 → 0, which shows 0 at once and
      // sets the target to 0, so the Stop below has nothing left to reveal.
      OnLeverancierStorageChanged(BuildingMaterial.PrefabWanden,
                                  targetWandenScore, 0);
      OnLeverancierStorageChanged(BuildingMaterial.Isolatie,
                                  targetIsolatieScore, 0);
      OnLeverancierStorageChanged(BuildingMaterial.Gevelstenen,
                                  targetGevelstenenScore, 0);
    }

    Stop();
  }

  private void Stop()
  {
    if (!active)
    {
      return;
    }

    // Running smoke is stopped, then every label jumps to its target, playing the effect only for
    // counts that change.
    if (wandenSmoke.IsActive)
    {
      wandenSmoke.StopSpawning();
    }

    if (isolatieSmoke.IsActive)
    {
      isolatieSmoke.StopSpawning();
    }

    if (gevelstenenSmoke.IsActive)
    {
      gevelstenenSmoke.StopSpawning();
    }

    SetStorageValue(BuildingMaterial.PrefabWanden,
                    targetWandenScore);
    SetStorageValue(BuildingMaterial.Isolatie,
                    targetIsolatieScore);
    SetStorageValue(BuildingMaterial.Gevelstenen,
                    targetGevelstenenScore);
    active = false;
  }

  private void OnDayPartProgress(GameClock.DayPart daypart, float length,
                                 float percent)
  {
    if (active)
    {
      // The thresholds compare a 0–1 fraction of the day part. Only the Gevelstenen reveal clears
      // active, so if that count already matches its target, active stays set until the next Stop.
      if (percent > 0.8f && currentWandenScore != targetWandenScore)
      {
        SetStorageValue(BuildingMaterial.PrefabWanden,
                        targetWandenScore);
        wandenSmoke.StopSpawning();
      }

      if (percent > 0.85f && currentIsolatieScore != targetIsolatieScore)
      {
        SetStorageValue(BuildingMaterial.Isolatie,
                        targetIsolatieScore);
        isolatieSmoke.StopSpawning();
      }

      if (percent > 0.9f && currentGevelstenenScore != targetGevelstenenScore)
      {
        SetStorageValue(BuildingMaterial.Gevelstenen,
                        targetGevelstenenScore);
        gevelstenenSmoke.StopSpawning();
        active = false;
      }
    }
  }

  private void OnLeverancierStorageChanged(BuildingMaterial buildingMaterial,
                                           int oldStored, int newStored)
  {
    // Any change, even a decrease, marks the animation as active.
    active = true;
    switch (buildingMaterial)
    {
      case BuildingMaterial.PrefabWanden:
        targetWandenScore = newStored;
        break;
      case BuildingMaterial.Isolatie:
        targetIsolatieScore = newStored;
        break;
      case BuildingMaterial.Gevelstenen:
        targetGevelstenenScore = newStored;
        break;
    }

    // Example: 2 → 6 starts the smoke with the label still at 2 and leaves the reveal to
    // OnDayPartProgress or Stop, while 6 → 2 shows 2 immediately.
    if (newStored > oldStored)
    {
      switch (buildingMaterial)
      {
        case BuildingMaterial.PrefabWanden:
          wandenSmoke.StartSpawning();
          break;
        case BuildingMaterial.Isolatie:
          isolatieSmoke.StartSpawning();
          break;
        case BuildingMaterial.Gevelstenen:
          gevelstenenSmoke.StartSpawning();
          break;
      }
    }
    else
    {
      SetStorageValue(buildingMaterial, newStored, false);
    }
  }

  private void OnMiddayStarted(Date date)
  {
    // Runs through GTRun.NextFrame, and does nothing when suppliers do not handle transport or no
    // prediction exists for the date.
    GTRun.NextFrame(() =>
    {
      if (GTSingletonBehaviour<GameState>.I.Scenario
                                         .leveranciersHandleTransport)
      {
        GameStateDayPrediction dayPrediction =
          GTSingletonBehaviour<GameState>.I.Prediction.GetDayPrediction(date);

        if (dayPrediction == null)
        {
          return;
        }

        foreach (BuildingMaterial material in
                 GTSingletonBehaviour<GameSimulation>.I
                                                     .GetOrderedBuildingMaterials())
        {
          GameSimulation.TransportResult_PerBuildingMaterial transportResult =
            dayPrediction.GetTransportResult(material);

          if (transportResult != null)
          {
            // The stored amount counts transported units plus errorStorageFull units, e.g. 3 + 2
            // gives 5. It is reported as a change from 0, so any positive value starts the smoke
            // and 0 just shows 0.
            int newStoredValue =
              transportResult.transported + transportResult.errorStorageFull;
            OnLeverancierStorageChanged(material, 0,
                                        newStoredValue);
          }
        }
      }
    });
  }

  private void SetStorageValue(BuildingMaterial buildingMaterial, int value,
                               bool playEffect = true)
  {
    // Matching the value already shown suppresses the effect. Materials outside the three cases
    // keep no current count, so the caller's playEffect is used as given.
    switch (buildingMaterial)
    {
      case BuildingMaterial.PrefabWanden:
        if (currentWandenScore == value)
        {
          playEffect = false;
        }

        currentWandenScore = value;
        break;
      case BuildingMaterial.Isolatie:
        if (currentIsolatieScore == value)
        {
          playEffect = false;
        }

        currentIsolatieScore = value;
        break;
      case BuildingMaterial.Gevelstenen:
        if (currentGevelstenenScore == value)
        {
          playEffect = false;
        }

        currentGevelstenenScore = value;
        break;
    }

    materialCountTexts[buildingMaterial].text = value.ToString();

    if (playEffect)
    {
      storageChangeEffect.Play(materialCountTexts[buildingMaterial]);
    }
  }
}
