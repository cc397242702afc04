/*
 * One row in an investment list: Setup fills its texts, type tag and bought mark and wires its
 * button to raise selected; afterwards Select, Deselect and the bought and sold handlers only
 * toggle the indicators.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InvestmentSelectItem : MonoBehaviour
{
  [Header("References")]
  [SerializeField] protected TMP_Text investmentName;
  [SerializeField] protected TMP_Text investmentCost;
  [SerializeField] protected InvestmentTypeTag investmentTypeTag;
  [SerializeField] protected Button selectButton;
  [SerializeField] protected GameObject selectedIndicator;
  [SerializeField] protected GameObject boughtIndicator;

  public UnityEvent<Investment> selected = new UnityEvent<Investment>();

  private Investment _investment;

  public void Setup(Investment investment)
  {
    _investment = investment;

    investmentName.text = investment.name;
    investmentCost.text = investment.costs.ToString();
    investmentTypeTag.investmentType = investment.investmentType;

    // The bought mark starts from the game state; later changes arrive through OnInvestmentBought
    // and OnInvestmentSold.
    boughtIndicator.SetActive(GTSingletonBehaviour<GameState>.I.InvestmentState
                                                            .IsInvestmentBought(investment));
    selectedIndicator.SetActive(false);
    // The listener reads _investment when clicked, so it reports the investment of the latest
    // Setup.
    selectButton.onClick.AddListener(() => selected.Invoke(_investment));
  }

  public void Select(bool instant)
  {
    selectedIndicator.SetActive(true);
    // instant chooses between ending the indicator's transition-in at once and playing it.
    if (instant)
    {
      selectedIndicator.EndTransitionIn();
    }
    else
    {
      selectedIndicator.PlayTransitionIn();
    }
  }

  public void Deselect()
  {
    selectedIndicator.SetActive(false);
  }

  public void OnInvestmentBought()
  {
    boughtIndicator.SetActive(true);
  }

  public void OnInvestmentSold()
  {
    boughtIndicator.SetActive(false);
  }
}
