/*
 * Singleton holding the schedule's layout sizes and its left, middle and right lists of contract
 * rows. Rows come in a fixed order of nine: three materials, each with labour, transporter and
 * supplier, so index = material slot * 3 + contract slot. At round start, row i in all three lists
 * is set up with the material and type that i stands for, and the lookup methods map back the
 * other way. The interaction methods switch buttons in the left and middle rows only.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScheduleUI : GTSingletonBehaviour<ScheduleUI>
{
    public ScheduleLeftUI scheduleLeft;
    public ScheduleMiddleUI scheduleMiddle;
    public ScheduleRightUI scheduleRight;
    public List<ContractRow> contractRows;
    public List<ContractRowMiddle> middleContractRows;
    public List<ContractRowRight> rightContractRows;

    /// <summary>
    /// Sizes that rows, lines and indicators use to place day columns; the panel widths also become
    /// row padding.
    /// </summary>
    public int leftPanelWidth;
    public int rightPanelWidth;
    public int dayWidth;
    public int spacing;
    public int panelHeight;
    public int panelHeightNoTransport;
    
    protected override void OnSingletonInitialize()
    {
        GTSingletonBehaviour<GameEvents>.I.onRoundStarted += OnRoundStarted;
    }

    private void OnRoundStarted()
    {
        // Needs at least nine rows in each list.
        for (int i = 0; i < 9; i++)
        {
            BuildingMaterial buildingMaterial = GetBuildingMaterialByIndex(i);
            ContractType contractType = GetContractTypeByIndex(i);
            contractRows[i].Setup(buildingMaterial, contractType);
            middleContractRows[i].Setup(buildingMaterial, contractType);
            rightContractRows[i].Setup(buildingMaterial, contractType);
        }
    }

    /// <summary>
    /// Returns the contract row for the given material and type
    /// </summary>
    public ContractRow GetContractRow(BuildingMaterial buildingMaterial, ContractType contractType)
    {
        return contractRows[GetContractRowIndex(buildingMaterial, contractType)];
    }

    /// <summary>
    /// Returns the contract row for the given material and type
    /// </summary>
    public ContractRowMiddle GetContractRowMiddle(BuildingMaterial buildingMaterial, ContractType contractType)
    {
        return middleContractRows[GetContractRowIndex(buildingMaterial, contractType)];
    }

    /// <summary>
    /// Returns the contract row for the given material and type
    /// </summary>
    public ContractRowRight GetContractRowRight(BuildingMaterial buildingMaterial, ContractType contractType)
    {
        return rightContractRows[GetContractRowIndex(buildingMaterial, contractType)];
    }

    /// <summary>
    /// Example: Isolatie with Leverancier gives 3 + 2 = 5. A material not listed keeps 0 and maps
    /// to the wall-panel rows.
    /// </summary>
    private int GetContractRowIndex(BuildingMaterial buildingMaterial, ContractType contractType)
    {
        int index = 0;
        switch (buildingMaterial)
        {
            case BuildingMaterial.PrefabWanden: index = 0; break;
            case BuildingMaterial.Isolatie: index = 3; break;
            case BuildingMaterial.Gevelstenen: index = 6; break;
        }
        switch (contractType)
        {
            case ContractType.Arbeidskracht: index = index; break;
            case ContractType.Transporteur: index = index + 1; break;
            case ContractType.Leverancier: index = index + 2; break;
        }
        return index;
    }

    private BuildingMaterial GetBuildingMaterialByIndex(int contractRowIndex)
    {
        // Reverse of GetContractRowIndex: 5 / 3 = 1 gives Isolatie, and 5 % 3 = 2 gives
        // Leverancier.
        switch (contractRowIndex / 3)
        {
            case 0: return BuildingMaterial.PrefabWanden;
            case 1: return BuildingMaterial.Isolatie;
            case 2: return BuildingMaterial.Gevelstenen;
        }

        // Returned for indexes outside 0 to 8.
        return BuildingMaterial.PrefabWanden;
    }

    private ContractType GetContractTypeByIndex(int contractRowIndex)
    {
        switch (contractRowIndex % 3)
        {
            case 0: return ContractType.Arbeidskracht;
            case 1: return ContractType.Transporteur;
            case 2: return ContractType.Leverancier;
        }

        return ContractType.Arbeidskracht;
    }

    /// <summary>
    /// Disable interactions for all buttons in the schedule, except those passed in the method
    /// </summary>
    public void DisableInteractions(params Button[] except)
    {
        foreach (ContractRow row in contractRows)
        {
            row.DisableInteractions(except);
        }
        foreach (ContractRowMiddle row in middleContractRows)
        {
            row.DisableInteractions(except);
        }
    }

    /// <summary>
    /// Disable interactions for all buttons in the schedule, except for the buttons in the middle rows
    /// </summary>
    public void DisableInteractionsExceptMiddleEntries(params Button[] except)
    {
        foreach (ContractRow row in contractRows)
        {
            row.DisableInteractions(except);
        }
        foreach (ContractRowMiddle row in middleContractRows)
        {
            row.EnableInteractions();
        }
    }
    
    /// <summary>
    /// Enables all interaction
    /// </summary>
    public void EnableInteractions()
    {
        foreach (ContractRow row in contractRows)
        {
            row.EnableInteractions();
        }
        foreach (ContractRowMiddle row in middleContractRows)
        {
            row.EnableInteractions();
        }
    }
}
