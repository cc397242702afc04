/*
 * Moves a truck icon along the x axis between two world positions as an outside caller feeds it a
 * progress value, and hands its load to StorageUI on arrival. Setup stores the load and endpoints,
 * picks a random slice of the progress range and draws the first frame; UpdateState maps progress
 * into that slice; FinishDelivery reports the load at most once per Setup.
 */
using System.Collections.Generic;
using GameToolkit.Localization;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// An object that can be moved based on an animation curve, and triggers a delivery upon reaching the end.
/// Also shows a graphic and quantity of the transported material, based on settings from GameStyle.
/// </summary>
public class DrivingTruck : MonoBehaviour
{
    #region Parameters
    public Image truckImage;
    public AnimationCurve alphaCurce;
    public AnimationCurve positionCurve;
    public CanvasGroup alphaGroup;
    [FormerlySerializedAs("itemsCount")]
    public TMP_Text itemsCountText;
    public List<Transform> flipIfDrivingLeft;
    
    #endregion
    
    private BuildingMaterial _buildingMaterial;
    private int items;
    private float _startX;
    private float _endX;
    private float startPercent;
    private float endPercent;
    private bool delivered;

    public void Setup(BuildingMaterial buildingMaterial, int items, float startX, float endX)
    {
        _buildingMaterial = buildingMaterial;
        this.items = items;
        _startX = startX;
        _endX = endX;
        // Resetting this lets a reused instance deliver again after a fresh Setup.
        delivered = false;
        GameStyle.BuildingMaterialStyle settings = GameStyle.I.GetSettings(buildingMaterial);
        truckImage.sprite = settings.truckIcon;
        
        // Each truck moves through its own half of the progress range, starting somewhere from 0
        // to 0.2.
        startPercent = GTRandom.Range(0.0f, 0.2f);
        endPercent = startPercent + 0.5f;
        itemsCountText.text = items.ToString();

        foreach (Transform trans in flipIfDrivingLeft)
        {
            trans.localScale = trans.localScale.SetX(endX < startX ? -1 : 1);
        }

        UpdateState(0.0f);
    }

    public void UpdateState(float percent)
    {
        // Example: startPercent 0.1 gives a window of 0.1 to 0.6, so progress 0.35 maps to 0.5;
        // values outside the window clamp to 0 or 1.
        float localPercent = (percent - startPercent) / (endPercent - startPercent);
        localPercent = localPercent.Clamp01();
        
        alphaGroup.alpha = alphaCurce.Evaluate(localPercent);

        RectTransform rectTransform = (RectTransform)transform;
        rectTransform.anchoredPosition = Vector2.zero;
        rectTransform.position =
            rectTransform.position.SetX(_startX + (_endX - _startX) * positionCurve.Evaluate(localPercent));
            
        // That is reached once progress passes startPercent + 0.495.
        if (localPercent > 0.99f)
        {
            FinishDelivery();
        }
    }

    public void FinishDelivery()
    {
        if (delivered)
        {
            return;
        }

        delivered = true;
        StorageUI.I.ReceiveDelivery(_buildingMaterial,items);
    }

}
