/*
 * Shows the name, type tag, cost, bought state and a type-specific description for one investment,
 * and hides itself when given none. InvestmentShop calls Setup on selection and on refresh. After
 * a successful trade the shop calls OnInvestmentBought or OnInvestmentSold, which flip the bought
 * state without a full Setup.
 */
using System;
using GameToolkit.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InvestmentShopDetailPage : MonoBehaviour
{
  [Header("References")]
  [SerializeField] protected TMP_Text investmentName;
  [SerializeField] protected TMP_Text investmentDescription;
  [SerializeField] protected TMP_Text investmentCost;
  [SerializeField] protected InvestmentTypeTag investmentTypeTag;
  [SerializeField] protected Button buyButton;
  [SerializeField] protected GameObject boughtBanner;

  private Investment _investment;

  public void Setup(Investment investment)
  {
    // Setup is skipped for the investment already shown, so the bought state is not reread then;
    // the two OnInvestment methods keep it current instead.
    if (_investment == investment)
    {
      return;
    }

    _investment = investment;

    // Deactivating before the null check means a null investment leaves the page hidden.
    gameObject.SetActive(false);
    if (investment == null)
    {
      return;
    }

    gameObject.SetActive(true);

    investmentName.text = investment.name;
    // InvestmentTypeTag's Update notices the changed type and recolours itself.
    investmentTypeTag.investmentType = investment.investmentType;
    investmentCost.text = investment.costs.ToString();

    bool bought = GTSingletonBehaviour<GameState>.I.InvestmentState
                                                 .IsInvestmentBought(investment);
    boughtBanner.SetActive(bought);
    // A bought investment shows the banner and has its Button component disabled; an unbought one
    // the reverse.
    buyButton.enabled = !bought;


    // Each description is a format string from the scenario's general texts. The helpdesk text
    // receives the localised material label as {0} and the free status updates count as {1}; the
    // chain text receives only the label as {0}. An unknown type throws after the fields above are
    // already filled.
    switch (investment.investmentType)
    {
      case InvestmentType.InformatieBron:
        investmentDescription.text = GTSingletonBehaviour<GameState>.I.ScenarioCollection.generalTexts.investmentDescriptionInformatievoorziening;
        break;
      case InvestmentType.HelpdeskContact:
        investmentDescription.text = String.Format(GTSingletonBehaviour<GameState>.I
                                                                  .ScenarioCollection.generalTexts.investmentDescriptionHelpdeskContact,
                                                    GetLabelForMaterial(investment.helpdeskBuildingMaterial.Value).Value,
                                                    investment.freeStatusUpdatesAmount);
        break;
      case InvestmentType.Ketensamenwerking:
        investmentDescription.text = String.Format(GTSingletonBehaviour<GameState>.I
                                                                  .ScenarioCollection.generalTexts.investmentDescriptionKetensamenwerking,
                                                    GetLabelForMaterial(investment.buildingMaterial.Value).Value);
        break;
      default:
        throw new ArgumentException("Unknown investment type: '" +
                                    investment.investmentType + "'");
    }
  }

  private LocalizedText GetLabelForMaterial(BuildingMaterial material)
  {
    // The localisation dictionary must contain an entry for the material, or the lookup fails.
    return GTSingletonBehaviour<GameLocalization>.I.buildingMaterialDictionary[material];
  }

  public void OnInvestmentBought()
  {
    boughtBanner.SetActive(true);
    buyButton.enabled = false;
  }

  public void OnInvestmentSold()
  {
    boughtBanner.SetActive(false);
    buyButton.enabled = true;
  }
}
