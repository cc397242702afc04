/*
 * A UI row for one building material and contract type pair. It switches between a no-contract
 * view and a has-contract view, opens the contract shop or the contract card overlay, and runs a
 * scheduling mode. Setup binds the row to its pair and fetches the matching middle and right row
 * parts from ScheduleUI. A confirmed-contract event for the same pair then stores the
 * ContractState and forwards it to both parts. StartScheduling and StopScheduling mirror each
 * other: they flip the button groups and the shadow, disable or restore other interactions through
 * ScheduleUI, notify GameInput and the middle part, and add or remove an escape listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContractRow : MonoBehaviour
{
    [Header("References")]
    public TMP_Text contractTypeText;
    public TMP_Text contractButtonText;
    public Image contractTypeImage;
    public GameObject noContractState;
    public GameObject hasContractState;
    public GameObject normalButtons;
    public GameObject schedulingButtons;
    public Button schedulingDoneButton;
    public Button contractShopButton;

    [Header("Screens")]
    public GTOverlayDefinition contractShopOverlay;
    public GTOverlayDefinition contractCardViewerOverlay;
    public GTNavigationIntegerVariable contractTypeVariable;
    public GTNavigationIntegerVariable buildingMaterialVariable;
    public GTNavigationObjectVariable contractVariable;
    
    [Header("Scheduling Layout")]
    public GameObject shadow;

    [Header("Localization")]
    public GameToolkit.Localization.LocalizedText contractAfsluitenLocalization;
    public GameToolkit.Localization.LocalizedText contractSchedulingCompleteLocalization;
    public GameToolkit.Localization.LocalizedText transportScheduleFailedBecauseNotEnoughCapacityAtLeverancierNotificationLocalization;
    
    /// <summary>
    /// Set by Setup. Together with contractType, these decide which confirmed contracts belong to
    /// this row.
    /// </summary>
    private BuildingMaterial buildingMaterial;
    private ContractType contractType;
    private ContractRowMiddle contractRowMiddle;
    private ContractRowRight contractRowRight;

    /// <summary>
    /// Collected once in Awake, including inactive children, so DisableInteractions also reaches
    /// buttons inside hidden button groups.
    /// </summary>
    private List<Button> buttons;
    
    public bool IsScheduling { get; private set; }
    /// <summary>
    /// Becomes true once OnContractConfirmed stores a matching state, and becomes false again when
    /// Setup resets the state to null.
    /// </summary>
    public bool HasContract => ContractState != null;
    
    public ContractState ContractState { get; private set; }

    private void Awake()
    {
        buttons = GetComponentsInChildren<Button>(true).ToList();
        GameEvents.I.onContractConfirmed += OnContractConfirmed;
        GameEvents.I.onRoundEnded += OnRoundEnded;
    }

    public void Setup(BuildingMaterial buildingMaterial, ContractType contractType)
    {
        this.buildingMaterial = buildingMaterial;
        this.contractType = contractType;
        contractRowMiddle = ScheduleUI.I.GetContractRowMiddle(buildingMaterial, contractType);
        contractRowRight = ScheduleUI.I.GetContractRowRight(buildingMaterial, contractType);
        
        // Transporteur rows are hidden when the scenario's leveranciersHandleTransport flag is on.
        // Setup leaves the active state of other contract types untouched.
        if (contractType == ContractType.Transporteur)
        {
            // Leveranciersrouter should fill in Transporteurrouter too when on
            gameObject.SetActive(!GameState.I.Scenario.leveranciersHandleTransport);
        }

        // Resets the row to the no-contract, non-scheduling state, so calling Setup again starts
        // the row from scratch.
        shadow.SetActive(false);
        ContractState = null;

        IsScheduling = false;
        noContractState.SetActive(true);
        hasContractState.SetActive(false);

        normalButtons.SetActive(true);
        schedulingButtons.SetActive(false);
        
        GameStyle.ContractTypeStyle contractStyle = GameStyle.I.GetSettings(contractType);
        GameStyle.BuildingMaterialStyle buildingMaterialStyle = GameStyle.I.GetSettings(buildingMaterial);
        
        contractTypeText.text = GameLocalization.I.Localize(contractType);
        // The label and the icon are both tinted with the material's dark colour. The icon sprite
        // comes from the contract type style.
        contractTypeText.color = buildingMaterialStyle.darkColor;
        contractButtonText.text = contractAfsluitenLocalization.Value;
        contractTypeImage.sprite = contractStyle.generalIcon;
        contractTypeImage.color = buildingMaterialStyle.darkColor;
        // Resizes the image to the sprite assigned just above, so the order of these two lines
        // matters.
        contractTypeImage.SetNativeSize();

        SetNormalLayout();
    }

    private void OnContractConfirmed(ContractState newContractState)
    {
        // Every row receives the same event, so only a contract matching both this row's type and
        // its material is taken. All other contracts are ignored.
        if (contractType == newContractState.Contract.contractType && buildingMaterial == newContractState.Contract.buildingMaterial)
        {
            ContractState = newContractState;
            // Replaces the localized prompt set in Setup with the confirmed contract's name.
            contractButtonText.text = ContractState.Contract.name;
            contractRowMiddle.ContractConfirmed(newContractState);
            contractRowRight.ContractConfirmed(newContractState);
            noContractState.SetActive(false);
            hasContractState.SetActive(true);
        }
    }

    private void OnRoundEnded(RoundStats stats)
    {
        // Hides both button groups at the end of a round. Setup or StopScheduling show the normal
        // buttons again.
        normalButtons.SetActive(false);
        schedulingButtons.SetActive(false);
    }

    public void OpenContractShop()
    {
        // The shop overlay reads this row's pair from navigation variables, so they are written as
        // enum ints before the overlay is shown.
        contractTypeVariable.Value = (int)contractType;
        buildingMaterialVariable.Value = (int)buildingMaterial;
            
        GTNavigation.I.ShowOverlay(contractShopOverlay);
    }

    public void ShowInfoCard()
    {
        contractVariable.Value = ContractState.Contract;
        GTNavigation.I.ShowOverlay(contractCardViewerOverlay);
    }

    public void RequestStatus()
    {
        // GameInput returns the wait time and fills in the reply message. The phone then plays a
        // call of that length before it shows the message.
        float waitTime = GameInput.I.RequestStatus(ContractState, out string message);
        PhoneUI.I.OpenStatusRequest(waitTime, new PhoneMessage(ContractState, message));
    }

    public void StartScheduling()
    {
        // A Leverancier row whose material has a purchased Ketensamenwerking does not enter
        // scheduling. It shows a popup instead and pauses the clock until the popup's callback
        // removes the pause request.
        if (contractType == ContractType.Leverancier && GameState.I.InvestmentState.GetPurchasedKetensamenwerking(buildingMaterial) != null)
        {
            GameClock.I.RequestPause(this);
            GTPopup.ShowNotificationPopup(
                "Omdat je hebt geïnvesteerd in ketensamenwerking voor " + GameLocalization.I.Localize(buildingMaterial).Value +
                " hoef je alleen het transport voor dit materiaal in te plannen. De leverancier wordt dan automatisch ingepland!",
                () =>
                {
                    GameClock.I.RemovePauseRequest(this);
                });
            return;
        }
        
        IsScheduling = true;
        normalButtons.SetActive(false);
        schedulingButtons.SetActive(true);

        // Blocks every other interaction in the schedule except the middle entries and this row's
        // done button.
        ScheduleUI.I.DisableInteractionsExceptMiddleEntries(schedulingDoneButton);
        SetSchedulingLayout();
        GameInput.I.StartScheduling(ContractState);
        contractRowMiddle.StartScheduling();
        
        // Registered with priority 1000 and removed again in StopScheduling, so Escape ends
        // scheduling only while it is active.
        GTCommands.I.GetEscapeCommand().AddOnStackExecuteListener(OnEscapeCommand, 1000);
    }

    public void StopScheduling()
    {
        IsScheduling = false;
        ScheduleUI.I.EnableInteractions();
        SetNormalLayout();
        GameInput.I.StopScheduling(ContractState);
        contractRowMiddle.StopScheduling();
        normalButtons.SetActive(true);
        schedulingButtons.SetActive(false);
        
        GTCommands.I.GetEscapeCommand().RemoveOnStackExecuteListener(OnEscapeCommand);
    }

    public void DisableInteractions(params Button[] except)
    {
        foreach (var button in buttons)
        {
            // With a null except array every button is disabled. A button that appears in except
            // stays interactable.
            button.interactable = except?.Contains(button) ?? false;
        }
    }

    public void EnableInteractions()
    {
        foreach (var button in buttons)
        {
            button.interactable = true;
        }
    }

    public Button GetContractShopButton()
    {
        return contractShopButton;
    }
    
    private void SetNormalLayout()
    {
        shadow.SetActive(false);
    }

    private void SetSchedulingLayout()
    {
        shadow.SetActive(true);
    }

    private bool OnEscapeCommand(out bool passthrough)
    {
        // Escape ends scheduling only while the done button is interactable and returns true to
        // report that it was handled. In both cases passthrough is false.
        if (schedulingDoneButton.interactable)
        {
            StopScheduling();
            passthrough = false;
            return true;
        }
        passthrough = false;
        return false;
    }
}
