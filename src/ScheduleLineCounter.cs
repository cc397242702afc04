/*
 * Fills in one counter marker: it shows and tints the count and sets the tooltip arguments. On
 * prefabs with floor sprites it also shows a milestone picture when the count crosses 5, 10 or 15
 * on that day.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScheduleLineCounter : MonoBehaviour
{
    public TMP_Text countText;
    public Image image;
    public GTTooltipArea tooltip;

    [Header("Arbeiders")]
    public Image floorFinishedImage;

    public List<Sprite> floorFinishedSprites;

    [Header("Transporteur")]
    public List<GameObject> storageDots;
    
    public void Setup(int count, int countYesterday, Color color, BuildingMaterial buildingMaterial)
    {
        countText.text = count.ToString();
        image.color = color;
        tooltip.arguments = new[] { count.ToString(), GTSingletonBehaviour<GameLocalization>.I.Localize(buildingMaterial) };

        // Prefabs without floor sprites skip this branch and leave the image as it is.
        if (!floorFinishedSprites.IsNullOrEmpty())
        {
            // arbeidskracht punt met vloer afbeelding
            image.gameObject.SetActive(true);

            // Thresholds are checked from the highest down, so a jump over several shows only the
            // highest: 4 to 12 crosses 5 and 10 and picks sprite index 1.
            if (count >= 15 && countYesterday < 15)
            {
                // Gewonnen
                floorFinishedImage.sprite = floorFinishedSprites[2];
                return;
            }

            if (count >= 10 && countYesterday < 10)
            {
                // Uitstekend
                floorFinishedImage.sprite = floorFinishedSprites[1];
                return;
            }

            if (count >= 5 && countYesterday < 5)
            {
                // Goed
                floorFinishedImage.sprite = floorFinishedSprites[0];
                return;
            }

            // Normaal lijn punt
            image.gameObject.SetActive(false);
        }
    }
}
