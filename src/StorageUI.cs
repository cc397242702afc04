using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game component that manages ui for storage.
/// Contains a list of storage slots, based on the configuration inside the Scenario.
/// Specifically, the amount of storage slots that will cause workload when not empty will also be configured.
/// </summary>
public class StorageUI : GTSingletonBehaviour<StorageUI>
{
    #region Parameters

    [Header("References")]
    public Transform storageSlotsParent;
    [Header("Prefabs")]
    public GameObject storageSlotPrefab;

    #endregion

    private List<StorageSlotUI> storageSlots;

    protected override void OnSingletonInitialize()
    {
        GameEvents.I.onRoundStarted += RoundStart;
    }

    private void RoundStart()
    {
        // cleanup
        foreach (Transform child in storageSlotsParent)
        {
            Destroy(child.gameObject);
        }

        // rebuild
        storageSlots = new List<StorageSlotUI>();
        int storageCapacity = GameState.I.Scenario.storageCapacity;
        for (int i = 0; i < storageCapacity; i++)
        {
            StorageSlotUI storageSlot = Instantiate(storageSlotPrefab, storageSlotsParent).GetComponent<StorageSlotUI>();
            storageSlots.Add(storageSlot);
            bool costsWorkload = i >= GameState.I.ScenarioCollection.regellastConfig.firstStorageIndexThatCausesRegellast;
            storageSlot.Setup(i, costsWorkload);
        }
    }

    /// <summary>
    /// Delivers materials to the storage.
    /// </summary>
    /// <param name="buildingMaterial">The building material to deliver.</param>
    /// <param name="quantity">The unit amount to deliver.</param>
    public void ReceiveDelivery(BuildingMaterial buildingMaterial, int quantity)
    {
        foreach (StorageSlotUI storageSlot in storageSlots) {
            if (quantity == 0) {
                break;
            }
            quantity = storageSlot.ReceiveDelivery(buildingMaterial, quantity);
        }

        if (quantity > 0)
        {
            Debug.LogWarning($"Could not find storage slot that expects {quantity} {buildingMaterial}");
        }
    }
}
