/*
 * Colours a tag background and sets its localised label to match an investment type, with one
 * colour and text for each of the three handled types. With ExecuteInEditMode the Update check
 * also runs in the editor. A type change made in the inspector or from code, as the detail page
 * does, therefore shows on the next frame.
 */
using GameToolkit.Localization;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class InvestmentTypeTag : MonoBehaviour
{
  [Header("References")]
  [SerializeField] protected LocalizedTextBehaviour investmentTypeText;
  [SerializeField] protected Image investmentTypeTagBackground;

  [Header("Settings")]
  public Color investmentTypeInformatieBronColor;
  public Color investmentTypeHelpdeskContactColor;
  public Color investmentTypeKetensamenwerkingColor;

  public InvestmentType investmentType;

  [Header("Localization")]
  public LocalizedText investmentTypeInformatieBron;
  public LocalizedText investmentTypeHelpdeskContact;
  public LocalizedText investmentTypeKetensamenwerking;

  /// <summary>
  /// Type seen in the previous Update, compared each frame to detect a change.
  /// </summary>
  private InvestmentType _lastInvestmentType;

  private void OnEnable()
  {
    UpdateTag();
  }


  private void Update()
  {
    if (investmentType != _lastInvestmentType)
    {
      UpdateTag();
    }

    _lastInvestmentType = investmentType;
  }

  public void UpdateTag()
  {
    // A type outside the three cases leaves the previous colour and label in place.
    switch (investmentType)
    {
      case InvestmentType.InformatieBron:
        investmentTypeTagBackground.color = investmentTypeInformatieBronColor;
        investmentTypeText.LocalizedAsset = investmentTypeInformatieBron;
        break;
      case InvestmentType.HelpdeskContact:
        investmentTypeTagBackground.color = investmentTypeHelpdeskContactColor;
        investmentTypeText.LocalizedAsset = investmentTypeHelpdeskContact;
        break;
      case InvestmentType.Ketensamenwerking:
        investmentTypeTagBackground.color =
          investmentTypeKetensamenwerkingColor;
        investmentTypeText.LocalizedAsset = investmentTypeKetensamenwerking;
        break;
    }
  }
}
