/*
 * Shows the count helper beside a contract row, giving the units effectively scheduled against the
 * units the building needs, with icons for an exact match and a surplus. Setup binds the helper to
 * its row's contract and hides it when the count helper is off. Schedule changes, unsuccessful
 * attempts and destroyed materials for this contract, as well as ContractConfirmed, all recompute
 * the count through UpdateMaterialCount. SetHeight sizes the helper to match its row.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContractRowRight : MonoBehaviour
{
    public TMP_Text materialCountText;
    public GTTooltipArea tooltipArea;
    public GameObject correctIcon;
    public GameObject tooMuchIcon;

    private BuildingMaterial buildingMaterial;
    private ContractType contractType;
    private ContractRow contractRow;

    private RectTransform rectTransform;
    private LayoutGroup layoutGroup;

    private int materialsScheduled;
    private int materialsNecessary;

    private void Awake()
    {
        GTSingletonBehaviour<GameEvents>.I.onContractScheduleChanged += OnScheduleChanged;
        GTSingletonBehaviour<GameEvents>.I.onContractUnsuccessfulAttemptsChanged += OnUnsuccessfulAttemptsChanged;
        GTSingletonBehaviour<GameEvents>.I.onMaterialsDestroyed += OnMaterialsDestroyed;

        rectTransform = GetComponent<RectTransform>();
        layoutGroup = GetComponent<LayoutGroup>();
    }

    public void Setup(BuildingMaterial buildingMaterial, ContractType contractType)
    {
        this.buildingMaterial = buildingMaterial;
        this.contractType = contractType;
        contractRow = GTSingletonBehaviour<ScheduleUI>.I.GetContractRow(buildingMaterial, contractType);

        if (contractType == ContractType.Transporteur)
        {
            gameObject.SetActive(!GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport);
        }

        // Returns before the counts are initialised, so a disabled helper keeps whatever values it
        // already had.
        if (!GTSingletonBehaviour<GameState>.I.Difficulty.enableCountHelper)
        {
            gameObject.SetActive(false);
            return;
        }

        materialsScheduled = 0;
        // Needs one unit per floor unit; for example, 5 floors of 8 units gives 40.
        materialsNecessary = GTSingletonBehaviour<GameState>.I.BuildingState.Floors * GTSingletonBehaviour<GameState>.I.BuildingState.UnitsPerFloor;
        UpdateMaterialCount();
    }

    public void ContractConfirmed(ContractState contractState)
    {
        if (contractRow.ContractState != contractState)
        {
            return;
        }

        UpdateMaterialCount();
    }

    private void OnScheduleChanged(ContractState contractState, Date date, int newScheduled)
    {
        if (contractRow.ContractState != contractState)
        {
            return;
        }

        UpdateMaterialCount();
    }

    private void OnUnsuccessfulAttemptsChanged(ContractState contractState, Date date, int newUnsuccessful)
    {
        if (contractRow.ContractState != contractState)
        {
            return;
        }

        UpdateMaterialCount();
    }

    private void OnMaterialsDestroyed(BuildingMaterial buildingMaterial, int amount)
    {
        // With no contract, the lifted comparison against null is unequal, so the update is
        // skipped.
        if (contractRow.ContractState?.Contract?.buildingMaterial != buildingMaterial)
            return;

        UpdateMaterialCount();
    }

    private void UpdateMaterialCount()
    {
        var contractState = contractRow.ContractState;
        if (contractState != null)
        {
            // Unsuccessful attempts do not count. For example, 30 scheduled with 4 unsuccessful
            // gives 26.
            materialsScheduled = contractState.GetFullSchedule().Sum() - contractState.GetFullUnsuccessfulSchedule().Sum();

            // Destroyed stock is subtracted for every type except Arbeidskracht, so with 3
            // destroyed the 26 becomes 23.
            if (contractState.Contract.contractType != ContractType.Arbeidskracht)
            {
                materialsScheduled -= GTSingletonBehaviour<GameState>.I.StorageState.GetDestroyedMaterials(contractState.Contract.buildingMaterial);
            }
        }
        // Without a contract the last value is shown, which is 0 right after Setup.
        materialCountText.text = materialsScheduled.ToString();
        tooltipArea.arguments = new string[] { materialsScheduled.ToString(), materialsNecessary.ToString() };
        correctIcon.SetActive(materialsScheduled == materialsNecessary);
        // The icons split the cases: exact shows correct, more than needed shows surplus, and
        // fewer shows neither.
        tooMuchIcon.SetActive(materialsScheduled > materialsNecessary);
        LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform);
    }

    public void SetHeight(float height, int daysTop)
    {
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
        layoutGroup.padding.top = daysTop;
        // The parent is rebuilt because changing this helper's height alters the parent's layout.
        LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform.parent.transform);
    }
}
