/*
 * Tracks investment coins and which of a scenario's allowed investments have been bought. Buying
 * checks that investments are enabled and this one is allowed. It then rejects a repeat purchase
 * or a cost above the remaining coins, and otherwise deducts the coins, records the purchase and
 * raises onInvestmentBought. Selling reverses this with a full refund and onInvestmentSold. The
 * lookup methods search the purchased list, so other game code can ask whether a given investment,
 * an information source for an incident, a helpdesk contact or a Ketensamenwerking for a material
 * is in effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class InvestmentState
{
    public int InvestmentCoinsLeft { get; private set; }

    public bool InvestmentsEnabled => _investmentsEnabled;
    private Scenario _scenario;

    private bool _investmentsEnabled;

    /// <summary>
    /// Purchases are kept in the order they were bought, and the lookups return the first match.
    /// </summary>
    private List<Investment> _purchasedInvestments;

    private int _availableInvestmentCoins;
    /// <summary>
    /// Copied with ToList, so later changes to the source list do not affect it.
    /// </summary>
    private List<Investment> _availableInvestments;

    public InvestmentState(Scenario scenario)
    {
        _scenario = scenario;
        InvestmentCoinsLeft = scenario.availableInvestmentCoins;
        _investmentsEnabled = scenario.investmentsEnabled;
        _availableInvestmentCoins = scenario.availableInvestmentCoins;
        _availableInvestments = scenario.investments.ToList();

        _purchasedInvestments = new List<Investment>();
    }

    /// <summary>
    /// Builds the state without a scenario, so _scenario stays unset.
    /// </summary>
    public InvestmentState(bool investmentsEnabled, int availableInvestmentCoins, List<Investment> availableInvestments)
    {
        InvestmentCoinsLeft = availableInvestmentCoins;
        _investmentsEnabled = investmentsEnabled;
        _availableInvestmentCoins = availableInvestmentCoins;
        _availableInvestments = availableInvestments.ToList();
        _purchasedInvestments = new List<Investment>();
    }

    public BuyInvestmentResult BuyInvestment(Investment investment)
    {
        // A disabled or disallowed investment throws rather than returning a result.
        if (!_investmentsEnabled || !_availableInvestments.Contains(investment))
            throw new Exception("Could not buy investment '" + investment.name + "', as investments are not available in this scenario, or this specific investment is not allowed");

        if (_purchasedInvestments.Contains(investment))
            return BuyInvestmentResult.AlreadyBought;

        // Spending down to zero is allowed: 5 coins can buy an investment costing 5.
        if (InvestmentCoinsLeft < investment.costs)
            return BuyInvestmentResult.InsufficientFunds;

        InvestmentCoinsLeft -= investment.costs;

        _purchasedInvestments.Add(investment);

        GameEvents.I.onInvestmentBought?.Invoke(investment);

        return BuyInvestmentResult.Success;
    }

    public SellInvestmentResult SellInvestment(Investment investment)
    {
        if (!_investmentsEnabled || !_availableInvestments.Contains(investment))
            throw new Exception("Could not buy investment '" + investment.name + "', as investments are not available in this scenario, or this specific investment is not allowed");

        if (!_purchasedInvestments.Contains(investment))
            return SellInvestmentResult.NotYetBought;

        // The full cost is refunded.
        InvestmentCoinsLeft += investment.costs;
        
        _purchasedInvestments.Remove(investment);

        GameEvents.I.onInvestmentSold?.Invoke(investment);

        return SellInvestmentResult.Success;
    }

    /// <summary>
    /// Checks whether the specified investment was bought in this scenario.
    /// </summary>
    public bool IsInvestmentBought(Investment investment)
    {
        return _purchasedInvestments.Contains(investment);
    }

    /// <summary>
    /// Checks whether an information source investment was bought that announces the specified incident immediately.
    /// </summary>
    public bool IsInformatieBronPurchaseForIncident(Incident incident)
    {
        return _purchasedInvestments.Any(inv => inv.investmentType == InvestmentType.InformatieBron && inv.incidentsAnnouncedImmediately.Contains(incident));
    }

    /// <summary>
    /// Gets the helpdesk purchased, if any, for the specified building material.
    /// </summary>
    public Investment GetPurchasedHelpdeskContact(BuildingMaterial buildingMaterial)
    {
        return _purchasedInvestments.FirstOrDefault(inv => inv.investmentType == InvestmentType.HelpdeskContact && inv.helpdeskBuildingMaterial == buildingMaterial);
    }

    /// <summary>
    /// Gets the ketensamenwerking investment, if any, for the specified building material.
    /// This is an investment of type Ketensamenwerking.
    /// </summary>
    public Investment GetPurchasedKetensamenwerking(BuildingMaterial buildingMaterial)
    {
        // Returns null when no such investment was bought for that material.
        return _purchasedInvestments.FirstOrDefault(inv => inv.investmentType == InvestmentType.Ketensamenwerking && inv.buildingMaterial == buildingMaterial);
    }

    public enum BuyInvestmentResult
    {
        Success,
        InsufficientFunds,
        AlreadyBought
    }

    public enum SellInvestmentResult
    {
        Success,
        NotYetBought
    }
}
