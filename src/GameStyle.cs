/*
 * Inspector-filled look-up tables that give each contract type an icon and each building material
 * its colours, pattern and truck icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameStyle : GTSingletonBehaviour<GameStyle>
{
    [Serializable]
    public class ContractTypeStyle
    {
        public ContractType contractType;
        public Sprite generalIcon;
    }

    [Serializable]
    public class BuildingMaterialStyle
    {
        public BuildingMaterial buildingMaterial;
        public Color darkColor;
        public Color normalColor;
        public Sprite pattern;
        public Sprite truckIcon;
    }

    [Header("Settings")]
    public List<ContractTypeStyle> contractTypeStyles;
    public List<BuildingMaterialStyle> buildingMaterialStyles;

    protected override void OnSingletonInitialize()
    {
    }

    public ContractTypeStyle GetSettings(ContractType contractType)
    {
        // List.Find returns the first style with a matching type, or null when none was set up, so
        // a later duplicate entry is never used.
        return contractTypeStyles.Find(s => s.contractType == contractType);
    }

    public BuildingMaterialStyle GetSettings(BuildingMaterial buildingMaterial)
    {
        return buildingMaterialStyles.Find(s => s.buildingMaterial == buildingMaterial);
    }
}
