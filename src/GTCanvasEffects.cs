/*
 * A singleton component that hands an effect to GTPool to place a copy under itself, and hands a
 * placed copy back to GTPool to remove it.
 */
using UnityEngine;

public class GTCanvasEffects : GTSingletonBehaviour<GTCanvasEffects>
{
    protected override void OnSingletonInitialize() { }

    public GTBaseCanvasEffect PlaceEffect(GTBaseCanvasEffect canvasEffect)
    {
        return GTPool.placeCopy<GTBaseCanvasEffect, GTCanvasEffects>(canvasEffect, this);
    }

    public void RemoveEffect(GTBaseCanvasEffect effect) => GTPool.removeCopy(effect);
}
