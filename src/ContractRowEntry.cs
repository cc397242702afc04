/*
 * One day cell in a contract row's middle part. It shows how many units are scheduled for its
 * date, how many failed, incident changes and capacity, and it lets the player edit the count with
 * plus and minus buttons. Setup ties the cell to its ContractRowMiddle and date and resets every
 * visual. Edits are kept between zero and capacity and are pushed back through ChangeSchedule.
 * UpdatePrediction stores the predicted work or transport result for the day, and
 * UpdateScheduleHelper turns that result into a warning tooltip and decides whether the flow
 * visual is shown. Every scheduled, flow and empty-cell visibility check uses the difference
 * scheduled minus unsuccessful.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using GameToolkit.Localization;

public class ContractRowEntry : ScheduleRowEntry
    {
        [Header("References")] 
        public TextMeshProUGUI scheduledText;
        public TextMeshProUGUI scheduledVehiclesText;
        public TextMeshProUGUI unsuccessfulText;
        public TextMeshProUGUI alteredText;
        public TextMeshProUGUI capacityText;
        public GameObject flowVisual;
        public Image flowImage;
        public GameObject scheduledVisual;
        public Image scheduledImage;
        public GameObject unsuccessfulObject;
        public GameObject alteredObject;
        public GameObject capacityObject;
        public GameObject editObject;
        public GameObject plusButton;
        public GameObject minusButton;
        public Button plusButtonButton;
        public Button minusButtonButton;
        public GameObject warningIcon;
        public GTTooltipArea warningTooltipArea;
        public GameObject emptyCellIndicator;
        public Image emptyCellImage;
        public GameObject capacityLoader;

        [Header("Localization")]
        public LocalizedText noMaterialsInStorageWarning;
        public LocalizedText prerequisiteWarning;
        public LocalizedText alreadyPlacedAllWarning;
        public LocalizedText didNotFitInStorageWarning;
        public LocalizedText noMaterialsAtLeverancierWarning;
        
        [Header("Settings")] 
        public bool setScheduledImageColor;

        [Header("Juice")] 
        public GTJuiceDefinition unsuccessfulEffect;
        public GTJuiceDefinition incidentAltersScheduleEffect;

        private ContractRowMiddle contractRowMiddle;
        /// <summary>
        /// scheduled is the raw count, unsuccessful is subtracted from it for display, and capacity
        /// is the upper limit for the plus button.
        /// </summary>
        private int scheduled;
        private int unsuccessful;
        private int capacity;


        private StorageHelperEntry previousStorageHelperEntry;
        private StorageHelperEntry storageHelperEntry;
        /// <summary>
        /// Only one of workResult and transportResult is filled, depending on the contract type.
        /// Each stays null until the first prediction arrives, and the matching warning checks are
        /// skipped while it is null.
        /// </summary>
        private GameSimulation.WorkResult_PerBuildingMaterial workResult;
        private GameSimulation.TransportResult_PerBuildingMaterial transportResult;

        private bool scheduleHelperEnabled;
        private bool flowEnabled;
        /// <summary>
        /// Set by UpdateScheduleHelper and read by SetScheduled. While it is true it hides the flow
        /// visual, even though units are scheduled.
        /// </summary>
        private bool warningPreventsFlow;


        public override void Setup(ScheduleRowMiddle scheduleRow, Date date)
        {
            base.Setup(scheduleRow, date);

            // Setup must receive a ContractRowMiddle, because the cast throws otherwise.
            contractRowMiddle = (ContractRowMiddle) scheduleRow;

            scheduleHelperEnabled = GameState.I.Difficulty.enableScheduleHelper;
            flowEnabled = GameState.I.Difficulty.enableFlow;
            // Cleared so that a warning from an earlier setup does not hide the flow visual.
            warningPreventsFlow = false;
            
            var color = GameStyle.I.GetSettings(contractRowMiddle.BuildingMaterial).normalColor;
            flowImage.color = color;
            // Tinting the scheduled image is optional for each prefab. The flow image is always
            // tinted.
            if (setScheduledImageColor)
            {
                scheduledImage.color = color;
            }
            
            ShowCapacity(false);
            ShowEditButtons(false);
            // Shows the empty-cell indicator and hides the scheduled and flow visuals.
            SetScheduled(0);
            unsuccessfulObject.SetActive(false);
            alteredObject.SetActive(false);
            warningIcon.SetActive(false);
            emptyCellImage.sprite = GameStyle.I.GetSettings(contractRowMiddle.BuildingMaterial).pattern;
        }

        public void OnRoundStarted()
        {
        }

        public void OnDayStarted()
        {
            ShowEditButtons(false);
        }

        public void SetScheduled(int scheduled)
        {
            this.scheduled = scheduled;
            // Displays the net count. For example, scheduled 5 with unsuccessful 2 shows "3".
            scheduledText.text = (this.scheduled - unsuccessful).ToString();

            if (contractRowMiddle.ContractType == ContractType.Transporteur)
            {
                if (scheduledVehiclesText == null)
                {
                    Debug.LogError("Please set ScheduledVehiclesText in the transporteur prefab variant");
                }
                
                // Vehicles are rounded up. For example, scheduled 7 with 3 units per slot gives
                // CeilToInt(2.33), which is 3 vehicles.
                float unitsPerSlot = GameSimulation.I.GetMaterialUnitsPerSlot(contractRowMiddle.BuildingMaterial);
                scheduledVehiclesText.text = Mathf.CeilToInt(this.scheduled / unitsPerSlot).ToString();
            }
            
            scheduledVisual.SetActive(this.scheduled - unsuccessful != 0);
            // With flow enabled, a predicted warning can also hide the flow visual. With flow
            // disabled, only a zero net count hides it.
            if (flowEnabled)
            {
                flowVisual.SetActive(this.scheduled - unsuccessful != 0 && !warningPreventsFlow);
            }
            else
            {
                flowVisual.SetActive(this.scheduled - unsuccessful != 0);
            }

            emptyCellIndicator.SetActive(this.scheduled - unsuccessful == 0);
        }

        public void SetAltered(int altered)
        {
            // Positive values get an explicit "+", and negative values already carry "-" from
            // ToString. For example, 2 becomes "+2" and -3 becomes "-3".
            alteredText.text = (altered > 0 ? "+" : "") + altered.ToString();
            alteredObject.SetActive(altered != 0);
            
            // The effect plays on the scheduled image, showing the same signed text, but only when
            // the change is nonzero.
            if (altered != 0)
            {
                var juiceEffectConfigurationManipulator = new GTJuiceEffectConfigurationManipulator();
                juiceEffectConfigurationManipulator.textManipulation = GTJuiceEffectConfigurationManipulator.OverrideEffect.Override;
                juiceEffectConfigurationManipulator.text = (altered > 0 ? "+" : "") + altered;

                incidentAltersScheduleEffect.Play(scheduledImage, juiceEffectConfigurationManipulator);
            }
        }

        public void SetUnsuccessful(int unsuccessful)
        {
            this.unsuccessful = unsuccessful;
            unsuccessfulText.text = "-" + this.unsuccessful;
            unsuccessfulObject.SetActive(unsuccessful > 0);

            // Runs SetScheduled again so the displayed count and the visuals reflect the new
            // subtraction.
            SetScheduled(scheduled);

            if (unsuccessful > 0)
            {
                var juiceEffectConfigurationManipulator = new GTJuiceEffectConfigurationManipulator();
                juiceEffectConfigurationManipulator.textManipulation = GTJuiceEffectConfigurationManipulator.OverrideEffect.Override;
                juiceEffectConfigurationManipulator.text = "-" + unsuccessful;
                
                unsuccessfulEffect.Play(unsuccessfulObject, juiceEffectConfigurationManipulator);
            }
        }

        public void SetCapacity(int capacity)
        {
            this.capacity = capacity;
            capacityText.text = this.capacity.ToString();
        }

        public void ShowCapacity(bool show)
        {
            capacityObject.SetActive(show);
            // Showing or hiding the capacity always hides the loader, so ShowLoadingCapacity has
            // to be called after this to show it.
            ShowLoadingCapacity(false);
        }
        
        public void ShowLoadingCapacity(bool loadingCapacity)
        {
            capacityLoader.SetActive(loadingCapacity);
        }

        public void ShowEditButtons(bool show)
        {
            editObject.SetActive(show);
            // Refreshes the plus and minus buttons each time the edit area is shown or hidden.
            ShowButtonsIfPossible();
        }

        public void IncreaseScheduled()
        {
            // The plus button stops at capacity. For example, with capacity 4 and scheduled 4
            // nothing changes and ChangeSchedule is not called.
            if (scheduled == capacity)
            {
                return;
            }
            
            // The local count and the buttons are updated first, and then the middle row receives
            // the new total for this date.
            scheduled++;
            ShowButtonsIfPossible();
            contractRowMiddle.ChangeSchedule(date, scheduled);
        }

        public void DecreaseScheduled()
        {
            if (scheduled == 0)
            {
                return;
            }
            
            scheduled--;
            ShowButtonsIfPossible();
            contractRowMiddle.ChangeSchedule(date, scheduled);
        }

        private void ShowButtonsIfPossible()
        {
            // Minus is shown above zero and plus below capacity. With capacity 0 and scheduled 0,
            // both are hidden.
            minusButton.gameObject.SetActive(scheduled > 0);
            plusButton.gameObject.SetActive(scheduled < capacity);
        }

        public void UpdatePrediction(GameStateDayPrediction dayPrediction)
        {
            // Arbeidskracht reads the work result, while Transporteur and Leverancier read the
            // transport result. Any other contract type leaves the prediction and the warning
            // state unchanged.
            if (contractRowMiddle.ContractType == ContractType.Arbeidskracht)
            {
                workResult = dayPrediction.GetWorkResult(contractRowMiddle.BuildingMaterial);
                UpdateScheduleHelper();
            }
            else if (contractRowMiddle.ContractType == ContractType.Transporteur ||
                     contractRowMiddle.ContractType == ContractType.Leverancier)
            {
                transportResult = dayPrediction.GetTransportResult(contractRowMiddle.BuildingMaterial);
                UpdateScheduleHelper();
            }
        }

        private void UpdateScheduleHelper()
        {
            // Cleared first so a stale warning cannot survive. A null tooltip later hides the
            // icon.
            warningTooltipArea.tooltipText = null;
            warningTooltipArea.arguments = new string[] { };
            
            // Past dates never show a warning. The method returns before it touches the flow
            // state.
            if (GameClock.I.Date > date)
            {
                warningIcon.SetActive(false);
                return;
            }

            // On the current day the warning disappears once the relevant announcement has been
            // made: morning for Arbeidskracht, and evening for Transporteur, or for Leverancier
            // when leveranciersHandleTransport is on. Because && binds tighter than ||, the first
            // clause is the Arbeidskracht-and-morning pair.
            if (GameClock.I.Date == date)
            {
                if (contractRowMiddle.ContractType == ContractType.Arbeidskracht &&
                    GameClock.I.IsMorningAnnounced ||
                    (contractRowMiddle.ContractType == ContractType.Leverancier && GameState.I.Scenario.leveranciersHandleTransport && GameClock.I.IsEveningAnnounced) ||
                    (contractRowMiddle.ContractType == ContractType.Transporteur && GameClock.I.IsEveningAnnounced))
                {
                    warningIcon.SetActive(false);
                    return;
                }
            }
            
            // By default any scheduled units block flow, until a prediction result below decides
            // otherwise.
            warningPreventsFlow = scheduled > 0;

            string materialName = GameLocalization.I.Localize(contractRowMiddle.BuildingMaterial).Value;
            // The errors are checked in order: already placed all, then prerequisite, then no
            // materials in storage. Only the first positive one becomes the tooltip.
            if (workResult != null && contractRowMiddle.ContractType == ContractType.Arbeidskracht)
            {
                if (workResult.errorAlreadyPlacedAll > 0)
                {
                    warningTooltipArea.tooltipText = alreadyPlacedAllWarning;
                    warningTooltipArea.arguments = new[]
                    {
                        workResult.errorAlreadyPlacedAll.ToString(),
                        materialName
                    };
                }
                else if (workResult.errorPrerequisite > 0)
                {
                    string prerequisiteMaterialName = "";
                    // The prerequisite argument names PrefabWanden for Isolatie and Isolatie for
                    // Gevelstenen. Any other material gets an empty string.
                    if (contractRowMiddle.BuildingMaterial == BuildingMaterial.Isolatie)
                    {
                        prerequisiteMaterialName = GameLocalization.I.Localize(BuildingMaterial.PrefabWanden).Value;
                    }

                    if (contractRowMiddle.BuildingMaterial == BuildingMaterial.Gevelstenen)
                    {
                        prerequisiteMaterialName = GameLocalization.I.Localize(BuildingMaterial.Isolatie).Value;
                    }
                    
                    
                    warningTooltipArea.tooltipText = prerequisiteWarning;
                    warningTooltipArea.arguments = new[]
                    {
                        workResult.errorPrerequisite.ToString(),
                        prerequisiteMaterialName
                    };
                }
                else if (workResult.errorNoMaterialsInStorage > 0)
                {
                    warningTooltipArea.tooltipText = noMaterialsInStorageWarning;
                    warningTooltipArea.arguments = new[]
                    {
                        GameLocalization.I.Localize(contractRowMiddle.BuildingMaterial).Value
                    };
                }

                // Overrides the default, so flow is blocked exactly when nothing is predicted to
                // be placed, whether or not a warning was set.
                warningPreventsFlow = workResult.placed == 0;
            }

            // Leverancier uses the transport result only when leveranciersHandleTransport is on.
            // Storage full takes precedence over no materials at the Leverancier.
            if (transportResult != null && (contractRowMiddle.ContractType == ContractType.Transporteur || (
                    contractRowMiddle.ContractType == ContractType.Leverancier && GameState.I.Scenario.leveranciersHandleTransport)))
            {
                if (transportResult.errorStorageFull > 0)
                {
                    warningTooltipArea.tooltipText = didNotFitInStorageWarning;
                    warningTooltipArea.arguments = new[]
                    {
                        transportResult.errorStorageFull.ToString(),
                        materialName
                    };
                }
                else if (transportResult.errorNoMaterialsAtLeverancier > 0)
                {
                    warningTooltipArea.tooltipText = noMaterialsAtLeverancierWarning;
                    warningTooltipArea.arguments = new[]
                    {
                        materialName
                    };
                }

                // Flow is blocked exactly when nothing is predicted to be transported.
                warningPreventsFlow = transportResult.transported == 0;
            }         
            else if (contractRowMiddle.ContractType == ContractType.Leverancier)
            {
                // A Leverancier that does not handle transport never blocks flow.
                warningPreventsFlow = false;
            }

            // With the helper disabled, the icon keeps whatever state it had, which is hidden
            // after Setup.
            if (scheduleHelperEnabled)
            {
                warningIcon.SetActive(warningTooltipArea.tooltipText != null);
            }

            // Re-evaluated here because warningPreventsFlow may have just changed. With flow
            // disabled, the flow visual is left as SetScheduled set it.
            if (flowEnabled)
            {
                flowVisual.SetActive(scheduled - unsuccessful != 0 && !warningPreventsFlow);
            }
        }

        public void DisableInteractions(params Button[] except)
        {
            // With a null except array both buttons are disabled. A button listed in except stays
            // interactable.
            minusButtonButton.interactable = except?.Contains(minusButtonButton) ?? false;
            plusButtonButton.interactable = except?.Contains(plusButtonButton) ?? false;
        }

        public void EnableInteractions()
        {
            minusButtonButton.interactable = true;
            plusButtonButton.interactable = true;
        }
    }
