using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

/// <summary>
/// An UI representation of a StorageSlot for a game,
/// which handles visual changes based on props like BuildingMaterial, quantity, and blocked state.
/// This does not have a visual for workload cost.
/// </summary>
public class StorageSlotUI : MonoBehaviour
{
    #region Parameters
    // slot
    [Header("References")]
    public GameObject prefabWandenVisual;
    public GameObject isolatieVisual;
    public GameObject gevelstenenVisual;
    public TMP_Text quantityText;
    public GameObject quantityContainer;
    public GameObject blockedVisual;
    public GameObject fullStoragePenaltyVisual;

    // juice
    [Header("Juice")]
    public GTJuiceDefinition juiceOnAdd;
    public GTJuiceDefinition juiceOnRemove;
    public GTJuiceDefinition juiceOnBlock;
    public GTJuiceDefinition juiceOnUnblock;

    #endregion

    private int slotIndex;
    private StorageSlot previousContent;
    private StorageSlot currentContent;
    private StorageSlot expectedContent;

    [Header("Test")]
    [Buttons(new[] { "Test Animation", "TestAnimation" })]
    public Nothing button;
    public GameObject gameObject;
    public bool enable;

    private void TestAnimation()
    {
        ToggleWithAnimation(gameObject, enable);
    }

    private void Awake()
    {
        ResetSlot();
        blockedVisual.SetActive(false);

        GameEvents.I.onStorageSlotChanged += StorageSlotChanged;
        GameEvents.I.onMorningStarted += OnMorningStarted;
    }

    private void OnDestroy()
    {
        if (GameEvents.HasInstance)
        {
            GameEvents.I.onStorageSlotChanged -= StorageSlotChanged;
            GameEvents.I.onMorningStarted -= OnMorningStarted;
        }
    }

    /// <summary>
    /// Sets the slot index, so that the slot UI knows which materials it can display and which info it can request.
    /// </summary>
    /// <param name="slotIndex">The slot index.</param>
    /// <param name="costsWorkload">Whether a filled slot causes workload.</param>
    public void Setup(int slotIndex, bool costsWorkload)
    {
        this.slotIndex = slotIndex;
        fullStoragePenaltyVisual.SetActive(costsWorkload);
        SetContent(new StorageSlot());
    }

    /// <summary>
    /// Callback for when a slot contents are changed in the game. Will do nothing if it is not about this slot.
    /// </summary>
    /// <param name="slotIndex">The storage slot index.</param>
    /// <param name="storageSlot">The new storage slot information.</param>
    private void StorageSlotChanged(int slotIndex, StorageSlot storageSlot)
    {
        if (this.slotIndex != slotIndex)
        {
            return;
        }
        
        // something got added
        if (storageSlot.quantity - currentContent.quantity > 0)
        {
            if (GameClock.I.CurrentDayPart != GameClock.DayPart.EVENING)
            {
                // no delay implemented for updating, so this Will work
                Debug.LogWarning("Adding to storage outside of afternoon daypart. This is unexpected, but will work.");
                SetContent(new StorageSlot(storageSlot));
                return;
            }
            
            // only deliveries of materials can cause the amount to increase
            expectedContent = new StorageSlot(storageSlot);
            return;
        }
        
        // no delay implemented for updating, so this Will work
        SetContent(new StorageSlot(storageSlot));
    }
    
    /// <summary>
    /// Handling a delivery to this storage slot.
    /// </summary>
    /// <param name="buildingMaterial">The building material the truck carries.</param>
    /// <param name="maxQuantity">The amount of materials the truck carries.</param>
    /// <returns>How many materials have not been placed within this slot.</returns>
    public int ReceiveDelivery(BuildingMaterial buildingMaterial, int maxQuantity)
    {
        if (GameClock.I.CurrentDayPart != GameClock.DayPart.EVENING)
        {
            Debug.LogWarning("Adding to storage outside of evening daypart. StorageSlotUI does not handle this.");
            return 0;
        }
        
        if (expectedContent.buildingMaterial != buildingMaterial)
        {
            return maxQuantity;
        }

        int missingQuantity = expectedContent.quantity - currentContent.quantity;
        if (missingQuantity > 0)
        {
            int newQuantity = Math.Min(missingQuantity, maxQuantity);
            StorageSlot expected = expectedContent;
            SetContent(new StorageSlot
            {
                buildingMaterial = expectedContent.buildingMaterial,
                quantity = currentContent.quantity + newQuantity
            });
            // a partial delivery leaves the rest of the expected content to later trucks and the morning check
            if (newQuantity < missingQuantity)
            {
                expectedContent = expected;
            }

            return maxQuantity - newQuantity;
        }

        return maxQuantity;
    }

    private void OnMorningStarted(Date date)
    {
        if (!currentContent.Equals(expectedContent))
        {
            Debug.LogError("Expected delivery not received, updating visuals anyway.");
            SetContent(new StorageSlot(expectedContent));
        }
    }

    /// <summary>
    /// Sets this UI to display new content information. Is called as soon as the StorageSlot is changed.
    /// </summary>
    /// <param name="newContent">The new content information.</param>
    private void SetContent(StorageSlot newContent)
    {
        previousContent = currentContent ?? new StorageSlot();
        currentContent = newContent;
        UpdateVisuals();
        expectedContent = currentContent;
    }

    /// <summary>
    /// Triggers visual updates based on the current content.
    /// Also triggers juice based on visual updates.
    /// </summary>
    private void UpdateVisuals()
    {
        int quantity = currentContent.quantity;

        // material visuals
        ToggleWithAnimation(prefabWandenVisual, currentContent.buildingMaterial == BuildingMaterial.PrefabWanden && quantity > 0);
        isolatieVisual.SetActive(currentContent.buildingMaterial == BuildingMaterial.Isolatie && quantity > 0);
        gevelstenenVisual.SetActive(currentContent.buildingMaterial == BuildingMaterial.Gevelstenen && quantity > 0);
        if (currentContent.buildingMaterial == BuildingMaterial.Isolatie)
        {
            int i = 0;
            foreach (Transform childTransform in isolatieVisual.transform)
            {
                ToggleWithAnimation(childTransform.gameObject, i < quantity);
                i++;
            }
        }

        if (currentContent.buildingMaterial == BuildingMaterial.Gevelstenen)
        {
            int i = 0;
            foreach (Transform childTransform in gevelstenenVisual.transform)
            {
                ToggleWithAnimation(childTransform.gameObject, i < quantity);
                i++;
            }
        }

        // quantity visuals
        quantityText.text = quantity.ToString();
        quantityContainer.SetActive(quantity > 0);

        // blocked visuals
        ToggleWithAnimation(blockedVisual, currentContent.isBlocked);

        // juice
        int change = currentContent.quantity - previousContent.quantity;
        if (change > 0)
        {
            juiceOnAdd?.Play(this);
        }

        if (change < 0)
        {
            juiceOnRemove?.Play(this);
        }

        if (!previousContent.isBlocked && currentContent.isBlocked)
        {
            juiceOnBlock?.Play(this);
        }

        if (previousContent.isBlocked && !currentContent.isBlocked)
        {
            juiceOnUnblock?.Play(this);
        }
    }

    /// <summary>
    /// Enables or disables visual GameObjects with as little accompanying code, but also with animations.
    /// That means that activation still happens through the GameObject, but things like transition states will be automatically triggered.
    /// (This is possible because of default GTAnimationer behaviour that triggers upon activation with an animator present.)
    /// </summary>
    /// <param name="target">The GameObject.</param>
    /// <param name="enable">Whether this should be activated or deactivated.</param>
    private void ToggleWithAnimation(GameObject target, bool enable)
    {
        if (enable)
        {
            target.SetActive(true);
        }
        else if (target.activeSelf)
        {
            GTAnimate.PlayTransitionOut(target).AddOnFullyCompletedListener(() => target.SetActive(false));
        }
    }

    private void ResetSlot()
    {
        prefabWandenVisual.SetActive(false);
        isolatieVisual.SetActive(false);
        gevelstenenVisual.SetActive(false);
        quantityContainer.SetActive(false);
        quantityText.text = "";

        foreach (Transform childTransform in isolatieVisual.transform)
        {
            childTransform.gameObject.SetActive(false);
        }

        foreach (Transform childTransform in gevelstenenVisual.transform)
        {
            childTransform.gameObject.SetActive(false);
        }
    }
}
