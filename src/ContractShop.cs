/*
 * Lists contracts from GameInput as spawned entries and passes the chosen one back. OnOpen reads
 * the contract type and building material from two navigation variables, asks GameInput for the
 * matching contracts, replaces every old entry and keeps the new ones in order. Each entry calls
 * ChooseContract through the singleton, which confirms with GameInput and then closes the overlay.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContractShop : GTSingletonBehaviour<ContractShop>
{
  [Header("References")]
  public Transform contractShopEntriesParent;

  [Header("Screens")]
  public GTOverlayDefinition shopOverlay;
  public GTNavigationIntegerVariable contractTypeVariable;
  public GTNavigationIntegerVariable buildingMaterialVariable;

  [Header("Prefabs")]
  public ContractShopEntry contractShopEntryPrefab;

  private List<ContractShopEntry> _entries = new List<ContractShopEntry>();

  protected override void OnSingletonInitialize()
  {
  }

  // Called when the shop overlay opens; lists the contracts for the contract type and building material the contract row set
  public void OnOpen()
  {
    ContractType contractType = (ContractType)contractTypeVariable.Value;
    BuildingMaterial buildingMaterial = (BuildingMaterial)buildingMaterialVariable.Value;
    List<Contract> contracts = GTSingletonBehaviour<GameInput>.I.OpenContractShop(contractType, buildingMaterial);

    // Remove all previously spawned entries
    foreach (Transform child in contractShopEntriesParent)
    {
      // Destroy takes effect at the end of the frame, so the old entries stay children while the
      // new ones are added.
      Destroy(child.gameObject);
    }
    _entries.Clear();

    foreach (Contract contract in contracts)
    {
      var entryObject = Instantiate(contractShopEntryPrefab.gameObject, contractShopEntriesParent);
      ContractShopEntry entry = entryObject.GetComponent<ContractShopEntry>();
      entry.Setup(contract);
      _entries.Add(entry);
    }
  }

  public void OnClose()
  {
    GTSingletonBehaviour<GameInput>.I.CloseContractShop();
  }

  public ContractShopEntry GetFirstEntry()
  {
    // Null until OnOpen has found at least one contract.
    return _entries.Count > 0 ? _entries[0] : null;
  }

  public void ChooseContract(Contract contract)
  {
    GTSingletonBehaviour<GameInput>.I.ConfirmContract(contract);
    GTSingletonBehaviour<GTNavigation>.I.CloseOverlay(shopOverlay);
  }
}
