/*
 * Raises UnityEvents as the mouse enters or leaves a 2D box collider, which is stretched to the
 * RectTransform's height at each round start.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider2D))]
public class HoverDetection : MonoBehaviour
{
    public UnityEvent onHoverEnter;
    public UnityEvent onHoverExit;

    private BoxCollider2D boxCollider;

    private void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        GTSingletonBehaviour<GameEvents>.I.onRoundStarted += OnRoundStarted;
    }

    private void OnRoundStarted()
    {
        var rt = (RectTransform)transform;
        // Keeps the width and takes the height from the laid-out rect, so the hover area matches
        // the row.
        boxCollider.size = new Vector2(boxCollider.size.x, rt.rect.height);
    }

    private void OnMouseEnter()
    {
        onHoverEnter?.Invoke();
    }
    private void OnMouseExit()
    {
        onHoverExit?.Invoke();
    }
}
