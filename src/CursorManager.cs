/*
 * Sets the mouse cursor from what the pointer is over. Each Update raycasts the UI at the mouse
 * position through the assigned GraphicRaycaster and takes the first hit. From that hit it derives
 * four flags: action (an interactable Selectable or Checkbox above it), close (action plus a
 * CloseArea above), info (a tooltip area with non-empty text) and loading (a LoadingArea above).
 * Each Set method acts only when its flag changes and then calls UpdateCursor, which picks one
 * texture by a fixed priority. The hovered tooltip area is also forwarded to TooltipManager
 * whenever that singleton exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CursorManager : GTSingletonBehaviour<CursorManager>
{
    [Header("State")]
    public GameObject currentObject;
    public bool isLoading;
    public bool isClose;
    public bool isAction;
    public bool isInfo;
    /// <summary>
    /// Rebuilt on every Update rather than reused.
    /// </summary>
    public UnityEngine.EventSystems.PointerEventData PointerEventData;

    [Header("References")]
    public Vector2 cursorHotspot;
    public Texture2D loadingCursor;
    public Texture2D closeCursor;
    public Texture2D defaultCursor;
    public Texture2D actionCursor;
    public Texture2D informedActionCursor;
    public Texture2D infoCursor;
    public GraphicRaycaster Raycaster;
    public UnityEngine.EventSystems.EventSystem EventSystem;

    public List<AudioClip> clicks;
    public List<AudioClip> closeClicks;

    /// <summary>
    /// The loading cursor shows from singleton initialization until Start clears it.
    /// </summary>
    protected override void OnSingletonInitialize()
    {
        SetLoading(true);
    }

    private void Start()
    {
        SetLoading(false);
    }
    private void Update()
    {
        PointerEventData = new UnityEngine.EventSystems.PointerEventData(EventSystem);
        PointerEventData.position = Input.mousePosition;

        List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();

        Raycaster.Raycast(PointerEventData, results);

        // Over no UI at all, every flag is cleared and TooltipManager is told nothing is hovered.
        if (results.Count == 0)
        {
            SetClose(false);
            SetAction(false);
            SetInfo(false);
            SetLoading(false);

            if (GTSingletonBehaviour<TooltipManager>.HasInstance)
                GTSingletonBehaviour<TooltipManager>.I.SetMouseClear();
        }
        else
        {
            bool close = false;
            bool action = false;
            bool info = false;
            bool loading = false;

            // Only the first raycast result is inspected; hits beneath it are ignored.
            currentObject = results[0].gameObject;

            Selectable selectable = currentObject.GetComponentInParent<Selectable>();

            if (selectable != null && selectable.IsInteractable())
            {
                action = true;

                // Close is checked only for an interactable Selectable, so a CloseArea alone does
                // not change the cursor.
                close = currentObject.GetComponentInParent<CloseArea>() != null;
            }

            if (!action)
            {
                // A Checkbox is tested only when no interactable Selectable was found.
                Checkbox checkbox = currentObject.GetComponentInParent<Checkbox>();

                action = checkbox != null && checkbox.interactable;

            }

            if (GTSingletonBehaviour<TooltipManager>.HasInstance)
            {
                BaseTooltipArea tooltipArea = currentObject.GetComponentInParent<BaseTooltipArea>();

                // Called even when tooltipArea is null.
                GTSingletonBehaviour<TooltipManager>.I.SetMouseHovering(tooltipArea);

                // Info needs both a tooltip area and text that is non-null with a length above 0.
                info = tooltipArea != null && tooltipArea.GetText() != null && tooltipArea.GetText().Length > 0;
            }

            loading = currentObject.GetComponentInParent<LoadingArea>() != null;

            SetClose(close);
            SetAction(action);
            SetInfo(info);
            SetLoading(loading);
        }
    }

    /// <summary>
    /// The four Set methods skip unchanged values, so Cursor.SetCursor runs only on changes, not
    /// every frame.
    /// </summary>
    public void SetLoading(bool state)
    {
        if (isLoading != state)
        {
            isLoading = state;
            UpdateCursor();
        }
    }
    public void SetClose(bool state)
    {
        if (isClose != state)
        {
            isClose = state;
            UpdateCursor();
        }
    }
    public void SetAction(bool state)
    {
        if (isAction != state)
        {
            isAction = state;
            UpdateCursor();
        }
    }
    public void SetInfo(bool state)
    {
        if (isInfo != state)
        {
            isInfo = state;
            UpdateCursor();
        }
    }
    /// <summary>
    /// Priority is loading, then close, then action, then info, then default. For example, loading
    /// and action both true show the loading cursor. Action with info shows informedActionCursor.
    /// </summary>
    private void UpdateCursor()
    {
        if (isLoading)
            Cursor.SetCursor(loadingCursor, cursorHotspot, CursorMode.Auto);
        else if (isClose)
            Cursor.SetCursor(closeCursor, cursorHotspot, CursorMode.Auto);
        else if (isAction)
        {
            if (isInfo)
                Cursor.SetCursor(informedActionCursor, cursorHotspot, CursorMode.Auto);
            else
                Cursor.SetCursor(actionCursor, cursorHotspot, CursorMode.Auto);
        }
        else if (isInfo)
            Cursor.SetCursor(infoCursor, cursorHotspot, CursorMode.Auto);
        else
            Cursor.SetCursor(defaultCursor, cursorHotspot, CursorMode.Auto);
    }
}
