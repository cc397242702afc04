/*
 * Fills one day's storage cell from a prediction. It shows the free slots after delivery, puts the
 * per-material space in the tooltip, and sets the error or unsure icons.
 */
using TMPro;
using UnityEngine;
using GameToolkit.Localization;

public class StorageHelperEntry : ScheduleRowEntry
{
    public TMP_Text countText;
    public GTTooltipArea tooltipArea;
    public GameObject errorIcon;
    public GameObject unsureIcon;
    public LocalizedText tooltipLocalization;
    public LocalizedText tooltipUnsureLocalization;

    public void UpdateHelper(GameStateDayPrediction dayPrediction)
    {
        // The cell hides itself here as well, in case it is called while the helper is off.
        if(!GTSingletonBehaviour<GameState>.I.Difficulty.enableStorageHelper)
        {
            gameObject.SetActive(false);
            return;
        }

        var numberOfFreeSlots = dayPrediction.StoredAfterDelivery.NumberOfFreeSlots;

        // add up the slots that were missing for all materials
        if(numberOfFreeSlots == 0)
        {
            var missingSlots = 0;
            foreach (var buildingMaterial in GTSingletonBehaviour<GameSimulation>.I.GetOrderedBuildingMaterials())
            {
                var materialUnitsPerSlot = GTSingletonBehaviour<GameSimulation>.I.GetMaterialUnitsPerSlot(buildingMaterial);
                var result = dayPrediction.GetTransportResult(buildingMaterial);
                if(result != null)
                    missingSlots += UnityEngine.Mathf.CeilToInt(result.errorStorageFull / (float) materialUnitsPerSlot);
            }
            // A negative count marks a shortage, so a total of 3 missing slots shows as -3.
            numberOfFreeSlots = -missingSlots;
        }

        var unsure = dayPrediction.IsUnsureAboutNumberOfStorageSlots();
        var freeSlotsWall = dayPrediction.StoredAfterDelivery.SpaceForMaterial(BuildingMaterial.PrefabWanden);
        var freeSlotsInsulation = dayPrediction.StoredAfterDelivery.SpaceForMaterial(BuildingMaterial.Isolatie);
        var freeSlotsGevelsteen = dayPrediction.StoredAfterDelivery.SpaceForMaterial(BuildingMaterial.Gevelstenen);

        countText.text = numberOfFreeSlots.ToString();
        tooltipArea.tooltipText = unsure ? tooltipUnsureLocalization : tooltipLocalization;
        tooltipArea.arguments = new string[] { numberOfFreeSlots.ToString(), freeSlotsWall.ToString(), freeSlotsInsulation.ToString(), freeSlotsGevelsteen.ToString() };

        errorIcon.SetActive(numberOfFreeSlots < 0);
        // The unsure icon shows only when there is no error.
        unsureIcon.SetActive(!errorIcon.activeSelf && unsure);

        // For the clock's current day, both icons are hidden once the evening has been announced.
        if (GTSingletonBehaviour<GameClock>.I.Date == date && GTSingletonBehaviour<GameClock>.I.IsEveningAnnounced)
        {
            errorIcon.SetActive(false);
            unsureIcon.SetActive(false);
        }
    }
}
