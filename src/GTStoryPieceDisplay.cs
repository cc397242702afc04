/*
 * One of the three speaker slots. It fills the sprite, name and formatted text from a piece and
 * replays the character animations. The in and out transitions play only when visibility actually
 * changes.
 */
using GameToolkit.Localization;
using UnityEngine;
using UnityEngine.UI;

public class GTStoryPieceDisplay : MonoBehaviour
{
    [Header("References")]
    public GTAnimationCategoryDefinition animationStoryPieceCategory;

    public GTAnimationCategoryDefinition animationCharacterCategory;
    public Image characterSprite;
    public LocalizedTextBehaviour characterName;
    public LocalizedTextBehaviour spokenText;

    /// <summary>
    /// With firstTime, the very first Show or Hide always plays its transition, whatever hidden
    /// holds.
    /// </summary>
    private bool firstTime = true;
    private bool hidden = true;

    public void SetupAndShow(GTStoryPieceDefinition storyPiece)
    {
        characterSprite.sprite = storyPiece.character.characterSprite;
        characterName.LocalizedAsset = storyPiece.character;
        spokenText.FormattedAsset = storyPiece.Format(storyPiece.arguments);

        GTAnimate.PlayAnimations(this, animationCharacterCategory);
        Show();
    }

    public void Show()
    {
        // When SetupAndShow runs again on a slot that is already visible, the in transition does
        // not replay, but the character animations still do.
        if (firstTime || hidden)
        {
            firstTime = false;
            hidden = false;

            GTAnimate.PlayTransitionIn(this, animationStoryPieceCategory);
        }
    }

    public void Hide()
    {
        if (firstTime || !hidden)
        {
            firstTime = false;
            hidden = true;

            GTAnimate.PlayTransitionOut(this, animationStoryPieceCategory);
        }
    }
}
