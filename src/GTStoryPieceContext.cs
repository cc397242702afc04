/*
 * While enabled, marks its GameObject as the scene context of one story piece. It gives that piece
 * a highlight size, taken either from its RectTransform or from a fixed value. When disabled, it
 * clears the piece's reference only if that reference still points here.
 */
using UnityEngine;

public class GTStoryPieceContext : MonoBehaviour
{
    [Header("Setup")]
    public GTStoryPieceDefinition storyPiece;

    public bool sizeFromRectTransform = true;
    public Vector2 size = new Vector2(100, 100);

    private void OnEnable()
    {
        DoContext();
    }

    private void DoContext()
    {
        storyPiece.context = gameObject;

        // The rect size is read each time the size is requested, so resizing the rect changes the
        // highlight.
        if (sizeFromRectTransform && transform is RectTransform)
        {
            storyPiece.SetSizeGetterCallback(() => ((RectTransform)transform).rect.size);
        }
        else
        {
            storyPiece.SetSizeGetterCallback(() => size);
        }
    }

    private void OnDisable()
    {
        // Another context component may have claimed the piece since, and its reference is left as
        // it is.
        if (storyPiece.context == gameObject)
        {
            storyPiece.context = null;
        }
    }
}
