/*
 * Drives the investment shop screen. On opening it asks the game input for the available
 * investments and rebuilds one select item per investment under a parent transform. It keeps a
 * detail page in step with the current selection. Buying and selling go through the game input
 * singleton, and the returned result decides whether the row and detail page are updated or a
 * warning popup is shown. A single flag gates trading: it is read from the investment state at
 * each round start and cleared when the shop closes, so reopening the shop later in the same round
 * leaves it read-only with the budget panel hidden. The budget label is refreshed on open and on
 * every bought or sold event.
 */
using System;
using System.Collections.Generic;
using GameToolkit.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InvestmentShop : GTSingletonBehaviour<InvestmentShop>
{
  [Header("References")]
  public Transform investmentSelectItemsParent;
  public InvestmentShopDetailPage detailPage;
  public TMP_Text availableBudgetText;
  public GameObject investmentGeneralExplanationPopup;
  public GTOverlayCanvas overlayCanvas;
  public GameObject budgetLeftContainer;

  [Header("Selling Enabled")] [SerializeField]
  protected bool _sellingEnabled;

  [Header("Screens")]
  public GTOverlayDefinition shopOverlay;

  [Header("Prefabs")]
  public InvestmentSelectItem investmentSelectItemPrefab;

  /// <summary>
  /// Replaced by the game input's list on each open; RefreshView builds one row per element.
  /// </summary>
  private List<Investment> _investments;

  // bool used for determining that the investment shop is being opened for the first time this game for this player
  private bool _firstTime = true;

  // bool flag for whether the player is on turn within the investment options view
  private bool _investmentsActive = true;
  /// <summary>
  /// Read-only view of the trading flag; only OnRoundStarted can set it true and OnClose clears it.
  /// </summary>
  public bool InvestingActive
  {
    get
    {
      return _investmentsActive;
    }
  }

  /// <summary>
  /// Lets selection, deselection and buy/sell feedback reach the row of a given investment. Entries
  /// are overwritten on refresh, not cleared.
  /// </summary>
  private Dictionary<Investment, InvestmentSelectItem> _investmentSelectItems =
    new Dictionary<Investment, InvestmentSelectItem>();
  private Investment _selectedInvestment;

  [Header("Localization")]
  public LocalizedText sellInvestmentFailedHeader;
  public LocalizedText buyInvestmentFailedHeader;
  public LocalizedText investmentAlreadyPurchasedText;
  public LocalizedText investmentNotYetPurchasedText;
  public LocalizedText insufficientInvestmentCoinsText;

  public bool SellingEnabled
  {
    get
    {
      return _sellingEnabled;
    }
  }

  /// <summary>
  /// The budget handlers ignore the event argument and reread the remaining coins from the game
  /// state.
  /// </summary>
  protected override void
    OnSingletonInitialize()
  {
    _firstTime = true;
    GTSingletonBehaviour<GameEvents>.I.onRoundStarted += OnRoundStarted;
    GTSingletonBehaviour<GameEvents>.I.onInvestmentBought += _ => UpdateAvailableBudget();
    GTSingletonBehaviour<GameEvents>.I.onInvestmentSold += _ => UpdateAvailableBudget();
  }

  private void OnRoundStarted()
  {
    _investmentsActive =
      GTSingletonBehaviour<GameState>.I.InvestmentState.InvestmentsEnabled;
  }

  public void OnOpen()
  {
    _investments = GTSingletonBehaviour<GameInput>.I.OpenInvestmentShop();
    // With the selection cleared, the refresh below passes null to the detail page, which hides it
    // until a row is chosen.
    _selectedInvestment = null;

    // Refreshing the entire view to ensure it is showing the latest progress
    RefreshView();

    // The explanation popup appears only on the first open after the singleton initialises,
    // because the flag is cleared after every open.
    if (_firstTime)
    {
      OpenGeneralExplanationPopup();
    }

    _firstTime = false;
  }

  private void UpdateAvailableBudget()
  {
    availableBudgetText.text =
      GTSingletonBehaviour<GameState>.I.InvestmentState.InvestmentCoinsLeft
                                     .ToString();
  }

  private void RefreshView()
  {
    // Remove all previously spawned investment items
    foreach (Transform child in investmentSelectItemsParent)
    {
      // Old rows are destroyed before new ones are spawned; their dictionary entries are
      // overwritten in the loop below.
      Destroy(child.gameObject);
    }

    // Create an entry for es ery available investment
    foreach (Investment investment in _investments)
    {
      var itemObject = Instantiate(investmentSelectItemPrefab.gameObject,
                               investmentSelectItemsParent);
      InvestmentSelectItem investmentSelectItem =
        itemObject.GetComponent<InvestmentSelectItem>();
      investmentSelectItem.Setup(investment);
      // Each row's selected event is wired to SelectInvestment through GTRun.NextFrame; this is
      // how a click on a row reaches the detail page.
      GTRun.NextFrame(() =>
      {
        investmentSelectItem.selected.AddListener(SelectInvestment);
      });

      _investmentSelectItems[investment] = investmentSelectItem;
    }

    // The budget panel is only visible while trading is active this round.
    budgetLeftContainer.SetActive(_investmentsActive);

    UpdateAvailableBudget();
    detailPage.Setup(_selectedInvestment);
  }

  /// <summary>
  /// Looks up the corresponding select item for the investment and selects it
  /// </summary>
  public void SelectInvestment(Investment investment)
  {
    // The row is selected and the detail page set up on every call. The previous row is deselected
    // only when the selection actually changes, so choosing the same investment twice keeps it
    // selected.
    InvestmentSelectItem selectItem = _investmentSelectItems[investment];
    if (selectItem == null)
    {
      throw new NullReferenceException("Selected an investment that does not exist?? Name = " +
                                       investment.name);
    }

    selectItem.Select(instant: false);

    detailPage.Setup(investment);

    if (_selectedInvestment != investment)
    {
      if (_selectedInvestment != null)
      {
        _investmentSelectItems[_selectedInvestment].Deselect();
      }

      _selectedInvestment = investment;
    }
  }

  public void DoCloseShop()
  {
    // With trading active and coins left, a confirmation popup appears first. Its confirm action
    // closes the overlay and its cancel action is null, so declining keeps the shop open.
    // Otherwise the overlay closes at once.
    if (_investmentsActive && GTSingletonBehaviour<GameState>
                                .I.InvestmentState.InvestmentCoinsLeft > 0)
    {
      GTPopup.ShowConfirmPopup(
        "Je hebt nog beschikbaar budget",
        "Weet je zeker dat je de investeringswinkel wilt verlaten? Je hebt nog beschikbaar budget om investeringen te kopen. Dit budget raak je kwijt als je de winkel verlaat.",
        () => { overlayCanvas.CloseOverlay(); }, null);
    }
    else
    {
      overlayCanvas.CloseOverlay();
    }
  }

  public void OnClose()
  {
    GTSingletonBehaviour<GameInput>.I.CloseInvestmentShop();
    // The flag stays false until the next round start, so later opens in the same round cannot buy
    // or sell.
    _investmentsActive = false;
  }


  public void BuySelectedInvestment()
  {
    BuyInvestment(_selectedInvestment);
  }

  public void BuyInvestment(Investment investment)
  {
    // Inactive trading ignores the request without any popup.
    if (!_investmentsActive)
    {
      return;
    }

    InvestmentState.BuyInvestmentResult result =
      GTSingletonBehaviour<GameInput>.I.BuyInvestment(investment);
    // Only these three results are handled; any other result leaves the view unchanged.
    switch (result)
    {
      case InvestmentState.BuyInvestmentResult.Success:

        // The budget label is not touched here; the onInvestmentBought handler registered at
        // initialisation rereads it.
        _investmentSelectItems[investment].OnInvestmentBought();
        detailPage.OnInvestmentBought();

        break;
      case InvestmentState.BuyInvestmentResult.AlreadyBought:
        GTPopup.ShowWarningPopup(buyInvestmentFailedHeader,
                                 investmentAlreadyPurchasedText);
        break;
      case InvestmentState.BuyInvestmentResult.InsufficientFunds:
        GTPopup.ShowWarningPopup(buyInvestmentFailedHeader,
                                 insufficientInvestmentCoinsText);
        break;
    }
  }

  public void SellInvestment(Investment investment)
  {
    // Selling needs both the round flag and the serialized selling switch.
    if (!_investmentsActive || !_sellingEnabled)
    {
      return;
    }

    InvestmentState.SellInvestmentResult result =
      GTSingletonBehaviour<GameInput>.I.SellInvestment(investment);

    switch (result)
    {
      case InvestmentState.SellInvestmentResult.Success:

        _investmentSelectItems[investment].OnInvestmentSold();
        detailPage.OnInvestmentSold();

        break;
      case InvestmentState.SellInvestmentResult.NotYetBought:
        GTPopup.ShowWarningPopup(sellInvestmentFailedHeader,
                                 investmentNotYetPurchasedText);
        break;
    }
  }

  public void OpenGeneralExplanationPopup()
  {
    // Shows the scenario's general investment explanation in a warning popup with a fixed title.
    GTPopup.ShowWarningPopup(
      "Uitleg investeringen",
      GTSingletonBehaviour<GameState>
        .I.ScenarioCollection.generalTexts.investmentGeneralExplanation);
  }
}
