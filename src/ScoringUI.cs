/*
 * Shows the round's running costs, ride count and workload, each against the scenario's budget.
 * Round start hides transport cost when suppliers handle transport, resets every readout at once,
 * and fills each budget label, visible only when that budget is above zero. Later change events
 * update a readout after juiceDelay seconds and play an effect showing the signed change. The
 * workload icon instead plays a light effect in its own colour. Money is shown in Dutch currency
 * format with no decimals.
 */
using System.Globalization;
using GameToolkit.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class ScoringUI : MonoBehaviour
{
    [Header("References")]
    public TMP_Text staffCostText;
    public TMP_Text transportCostText;
    public TMP_Text productionCostText;
    public TMP_Text ridesText;
    public WorkloadIcon workloadIcon;
    public TMP_Text staffBudgetText;
    public TMP_Text transportBudgetText;
    public TMP_Text productionBudgetText;
    public TMP_Text ridesBudgetText;

    [Tooltip("To hide it in scenarios where there are no transport costs")]
    public GameObject transportPanel;

    [Header("Juice")]
    public GTJuiceDefinition scoreChangedEffect;

    public GTJuiceDefinition lightChangedEffect;
    
    [Header("Settings")]
    public float juiceDelay = 1f;

    /// <summary>
    /// Every currency string uses this cached nl-NL culture, so the output does not depend on the
    /// device's locale.
    /// </summary>
    private CultureInfo cultureInfo;
    
    private void Awake()
    {
        GTSingletonBehaviour<GameEvents>.I.onRoundStarted += OnRoundStart;
        GTSingletonBehaviour<GameEvents>.I.onStaffCostChanged += OnStaffCostChanged;
        GTSingletonBehaviour<GameEvents>.I.onTransportCostChanged += OnTransportCostChanged;
        GTSingletonBehaviour<GameEvents>.I.onProductionCostChanged += OnProductionCostChanged;
        GTSingletonBehaviour<GameEvents>.I.onRidesChanged += OnRidesChanged;
        GTSingletonBehaviour<GameEvents>.I.onWorkloadChanged += OnWorkloadChanged;

        cultureInfo = CultureInfo.GetCultureInfo("nl-NL");
    }

    private void OnRoundStart()
    {
        transportPanel.SetActive(!GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport);
        transportCostText.gameObject.SetActive(!GTSingletonBehaviour<GameState>.I.Scenario.leveranciersHandleTransport);

        // Passing zero takes each handler's immediate branch, so no delayed effect plays for the
        // reset.
        OnStaffCostChanged(0, 0);
        OnTransportCostChanged(0, 0);
        OnProductionCostChanged(0, 0);
        OnRidesChanged(0, 0);
        OnWorkloadChanged(0, 0);

        staffBudgetText.gameObject.SetActive(GTSingletonBehaviour<GameState>.I.Scenario.staffBudget > 0);
        // A budget of zero hides its label, but the text is still filled in.
        staffBudgetText.text = "/ " + string.Format(cultureInfo, "{0:C0}", GTSingletonBehaviour<GameState>.I.Scenario.staffBudget);

        transportBudgetText.gameObject.SetActive(GTSingletonBehaviour<GameState>.I.Scenario.transportBudget > 0);
        transportBudgetText.text = "/ " + string.Format(cultureInfo, "{0:C0}", GTSingletonBehaviour<GameState>.I.Scenario.transportBudget);

        productionBudgetText.gameObject.SetActive(GTSingletonBehaviour<GameState>.I.Scenario.productionBudget > 0);
        productionBudgetText.text = "/ " + string.Format(cultureInfo, "{0:C0}", GTSingletonBehaviour<GameState>.I.Scenario.productionBudget);

        ridesBudgetText.gameObject.SetActive(GTSingletonBehaviour<GameState>.I.Scenario.ridesBudget > 0);
        // Rides are a plain count, so they get no currency format.
        ridesBudgetText.text = "/ " + GTSingletonBehaviour<GameState>.I.Scenario.ridesBudget;
    }

    private void OnStaffCostChanged(int oldscore, int newscore)
    {
        // A new value of zero updates at once with no effect; any other value waits juiceDelay,
        // and the text and effect change together.
        if (newscore != 0)
        {
            GTRun.Delayed(juiceDelay, () =>
            {
                // Example: old 1000 and new 1500 play a "+" followed by 500 in currency format,
                // then set the label to 1500.
                PlayEffect(staffCostText, newscore - oldscore, true);
                staffCostText.text = string.Format(cultureInfo, "{0:C0}", newscore);
            });
        }
        else
        {
            staffCostText.text = string.Format(cultureInfo, "{0:C0}", newscore);
        }
    }

    private void OnTransportCostChanged(int oldscore, int newscore)
    {
        if (newscore != 0)
        {
            GTRun.Delayed(juiceDelay, () =>
            {
                PlayEffect(transportCostText, newscore - oldscore, true);
                transportCostText.text = string.Format(cultureInfo, "{0:C0}", newscore);
            });
        }
        else
        {
            transportCostText.text = string.Format(cultureInfo, "{0:C0}", newscore);
        }
    }

    private void OnProductionCostChanged(int oldscore, int newscore)
    {
        if (newscore != 0)
        {
            GTRun.Delayed(juiceDelay, () =>
            {
                PlayEffect(productionCostText, newscore - oldscore, true);
                productionCostText.text = string.Format(cultureInfo, "{0:C0}", newscore);
            });
        }
        else
        {
            productionCostText.text = string.Format(cultureInfo, "{0:C0}", newscore);
        }
    }

    private void OnRidesChanged(int oldscore, int newscore)
    {
        if (newscore != 0)
        {
            GTRun.Delayed(juiceDelay, () =>
            {
                ridesText.text = newscore.ToString();
                PlayEffect(ridesText, newscore - oldscore, false);
            });
        }
        else
        {
            ridesText.text = newscore.ToString();
        }
    }

    private void OnWorkloadChanged(int oldscore, int newscore)
    {
        if (newscore != 0)
        {
            GTRun.Delayed(juiceDelay, () =>
            {
                // The light effect plays only when SetValue returns true, tinted with the icon's
                // colour after the new value is set.
                if (workloadIcon.SetValue(newscore))
                {
                    GTJuiceEffectConfigurationManipulator manipulator = new GTJuiceEffectConfigurationManipulator();
                    manipulator.color = workloadIcon.GetColor();
                    manipulator.colorManipulation = GTJuiceEffectConfigurationManipulator.OverrideEffect.Override;
                    lightChangedEffect.Play(workloadIcon, manipulator);
                }
            });
        }
        else
        {
            workloadIcon.SetValue(newscore);
        }
    }

    private void PlayEffect(Component component, int change, bool currency)
    {
        GTJuiceEffectConfigurationManipulator manipulator = new GTJuiceEffectConfigurationManipulator();
        manipulator.textManipulation = GTJuiceEffectConfigurationManipulator.OverrideEffect.Override;
        string changeStr = change.ToString();
        if (currency)
        {
            changeStr = string.Format(cultureInfo, "{0:C0}", change);
        }
        // Negative changes already carry a minus sign from formatting, so only positive ones get
        // "+"; a zero change gets no sign.
        manipulator.text = (change > 0 ? "+" : "") + changeStr;
        scoreChangedEffect.Play(component, manipulator);
    }
}
