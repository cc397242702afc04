using GameToolkit.Localization;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Screen-space custom cursor: follows the pointer, picks one of five cursor shapes, and runs the
/// hover tooltip for UI elements and 2D world colliders.
/// </summary>
public class GTCursor : GTSingletonBehaviour<GTCursor>
{
    [Header("References")]
    public Transform cursorContainer;
    public RectTransform cursorRect;
    public GameObject inputBlocker;
    public GameObject horizontalIndicators;
    public GameObject verticalIndicators;
    public GameObject defaultCursor;
    public GameObject pointerCursor;
    public GameObject pressingCursor;
    public GameObject draggableCursor;
    public GameObject draggingCursor;
    public GameObject tooltipHintContainer;
    public RectTransform tooltipContainer;
    public RectTransform tooltipFrame;
    public LocalizedTextBehaviour tooltipText;
    public EventSystem eventSystem;

    [Header("Settings")]
    public float tooltipWaitTime = 3f;
    [Tooltip("How far the tooltip stays away from the edges of the screen")]
    public float tooltipEdgePadding = 20f;
    public float tooltipAboveY = 20f;
    public float tooltipBelowY = -30f;

    [Header("State")]
    [ReadOnly] public float lastInteractionTime = 0f;
    public GameObject lastObjectInteracted = null;
    public GameObject currentObject;
    [ReadOnly] public bool isButton;
    [ReadOnly] public bool isInputField;
    [ReadOnly] public bool isFormElement;
    [ReadOnly] public bool isDraggable;
    [ReadOnly] public bool isPressing;
    [ReadOnly] public bool wasDraggingOnPress;
    [ReadOnly] public bool canDragHorizontally;
    [ReadOnly] public bool canDragVertically;
    public PointerEventData pointerEventData;
    public GameObject activeCursor;
    [ReadOnly] public bool isShowingTooltip;
    [ReadOnly] public bool isTooltipable;
    [ReadOnly] public float tooltipLength;
    [ReadOnly] public float lastTooltipTime;
    RectTransform rectTransform;
    int cursorOnUICheckFrame;
    bool isCursorOnUI;
    int inputBlockerCount;
    GTTooltipArea previousTooltipArea;

    protected override void OnSingletonInitialize()
    {
        // Mobile builds hide the custom cursor, but LateUpdate still raycasts and tracks presses.
        if (GTSystem.IsAndroid || GTSystem.IsIPhone)
        {
            cursorContainer.gameObject.SetActive(false);
        }

        rectTransform = GetComponent<RectTransform>();

        if (eventSystem == null)
        {
            eventSystem = EventSystem.current;
        }

        // Always start unblocked, whatever state the blocker object was saved in.
        BlockInput(false);
    }

    public string GetCurrentObjectPath()
    {
        return currentObject.GetPath();
    }

    public string GetLastInteractedObjectPath()
    {
        return lastObjectInteracted.GetPath();
    }

    public float GetLastInteractionTime()
    {
        return lastInteractionTime;
    }

    public bool IsCursorOnUI()
    {
        // Cache the event-system query once per frame so repeated callers in one frame cost a
        // single check.
        if (cursorOnUICheckFrame != Time.frameCount)
        {
            cursorOnUICheckFrame = Time.frameCount;
            isCursorOnUI = eventSystem.IsPointerOverGameObject();
        }
        // An active input blocker counts as UI, so world-input code ignores the pointer while
        // input is blocked.
        return isCursorOnUI || IsInputBlocked();
    }

    public bool IsMouseOverUI()
    {
        // Replaced with IsCursorOnUI but this function is kept for code compatibility
        return IsCursorOnUI();
    }

    public void BlockInput(bool value = true)
    {
        // You don't have to do this, it's just there for debugging.
        // By using this functions rather than using inputBlocker.SetActive(...),
        // you could easily add counters to see why the input is being blocked
        inputBlocker.SetActive(value);
    }

    public bool IsInputBlocked()
    {
        return inputBlocker.activeSelf;
    }

    public void UnblockInput()
    {
        BlockInput(false);
    }

    public void ForceUnblockInput()
    {
        inputBlocker.SetActive(false);
    }

    public void ForceBlockInput()
    {
        inputBlocker.SetActive(true);
    }

    void LateUpdate()
    {
        // Hidden every frame, not only in OnEnable, so the system cursor stays off after anything
        // else shows it.
        Cursor.visible = false;

        // Make the custom cursor follow the mouse
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, null, out Vector2 mousePosition);
        // The null camera fits a Screen Space Overlay canvas; the cursor keeps its own z.
        cursorRect.localPosition = new Vector3(mousePosition.x, mousePosition.y, cursorRect.position.z);

        // Raycast for the current clickable element and get the cursor
        pointerEventData = new PointerEventData(eventSystem);
        pointerEventData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        // The event system sorts results, so results[0] is the topmost element under the pointer.
        eventSystem.RaycastAll(pointerEventData, results);

        // If we're not hovering over a UI element, raycast into teh world
        if (results.Count == 0)
        {
            // Clear all UI flags so state from the last UI element does not carry into world
            // hovering.
            isButton = false;
            isDraggable = false;
            isPressing = false;
            isTooltipable = false;
            isInputField = false;
            isFormElement = false;
            canDragHorizontally = false;
            canDragVertically = false;

            HandleWorldCursor();
        }
        else
        {
            // Only set over UI, so while over the world this keeps the last UI element hovered.
            currentObject = results[0].gameObject;

            Selectable selectable = currentObject.GetComponentInParent<Selectable>();
            if (selectable != null)
            {
                isButton = selectable.IsInteractable();
                isInputField = selectable is TMP_InputField;
                isFormElement = isInputField || selectable.GetComponentInParent<GTFormCheckboxOption>() || selectable.GetComponentInParent<GTFormRadioButtonOption>() || selectable.GetComponentInParent<GTFormAdvancedPickerField>();
            }
            else
            {
                isButton = false;
                isInputField = false;
                isFormElement = false;
            }

            GTTooltipArea tooltipArea = currentObject.GetComponentInParent<GTTooltipArea>();
            HandleTooltip(tooltipArea);

            ScrollRect scrollRect = currentObject.GetComponentInParent<ScrollRect>();
            isDraggable = scrollRect != null;
            // Input fields inside a scroll view still count as draggable but show no drag arrows.
            canDragHorizontally = scrollRect != null && scrollRect.horizontal && !isInputField;
            canDragVertically = scrollRect != null && scrollRect.vertical && !isInputField;

            GTCursorArea cursorArea = currentObject.GetComponentInParent<GTCursorArea>();
            if (cursorArea != null)
            {
                // A cursor area overrides the Selectable and ScrollRect results above.
                HandleCursorArea(cursorArea);
            }
        }

        // Update the clicking state
        isPressing = Input.GetMouseButton(0);
        if (Input.GetMouseButtonDown(0))
        {
            // Latched at press time so the dragging cursor stays while the button is held, even
            // after the pointer leaves the scroll rect.
            wasDraggingOnPress = isDraggable;
            // Only record this frame when clicking buttons that result
            // in a page change. Recording every single click would
            // be a performance and save size hit for no reason
            if (isButton && !isFormElement && GTScreenRecord.I != null)
            {
                GTScreenRecord.I.RecordThisFrame();
            }
        }

        // Track the last article interacted with and the time it was
        // clicked/pressed. This can be used to custom-play audio only
        // on articles 
        if (isPressing)
        {
            lastObjectInteracted = currentObject;
            lastInteractionTime = Time.realtimeSinceStartup;
        }

        // Update the cursor
        if (isButton)
        {
            // Buttons take priority over draggable areas.
            SetCursor(isPressing ? pressingCursor : pointerCursor);
        }
        else if (isDraggable || (isPressing && wasDraggingOnPress))
        {
            SetCursor(isPressing ? draggingCursor : draggableCursor);
        }
        else
        {
            SetCursor(defaultCursor);
        }

        // Show rectangles with arrows inside the cursor if the
        // scroll rect can act on the drag
        horizontalIndicators.SetActive(canDragHorizontally);
        verticalIndicators.SetActive(canDragVertically);
    }

    void HandleWorldCursor()
    {
        // Only 2D colliders are hit, and Camera.main must exist.
        RaycastHit2D hit = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition), Mathf.Infinity);
        if (hit)
        {
            // World hits check only the hit object itself, not its parents as the UI path does.
            GTCursorArea cursorArea = hit.transform.GetComponent<GTCursorArea>();
            HandleCursorArea(cursorArea);
            GTTooltipArea tooltipArea = hit.transform.GetComponent<GTTooltipArea>();
            HandleTooltip(tooltipArea);
        }
        else
        {
            CancelTooltip();
        }
    }

    void HandleCursorArea(GTCursorArea cursorArea)
    {
        if (cursorArea == null) return;
        // Default clears both isButton and isDraggable.
        isButton = cursorArea.cursor == CursorAreaType.Clickable;
        isDraggable = cursorArea.cursor == CursorAreaType.Draggable;
        canDragHorizontally = cursorArea.canDragHorizontally;
        canDragVertically = cursorArea.canDragVertically;
    }

    void HandleTooltip(GTTooltipArea tooltipArea)
    {
       if (tooltipArea == null)
       {
            CancelTooltip();
            isTooltipable = false;
            return;
       }

        // If the tooltip area changed, cancel any tooltips and restart
        // this should always happen when moving between two tooltip areas
        if (tooltipArea != previousTooltipArea)
        {
            CancelTooltip();
        }
        else
        {
            // Hover time grows only while staying on the same area; the first frame on a new area
            // leaves it at 0. With tooltipWaitTime 3 the tooltip appears just over 3 s later.
            tooltipLength += Time.deltaTime;
        }
        isTooltipable = true;

        // Show the tooltip
        tooltipText.FormattedAsset = tooltipArea.tooltipText.Format(tooltipArea.arguments);
        
        // Display a hint while the tooltip has not been shown for the required
        // amount of time, and the tooltip otherwise
        if (!isShowingTooltip)
        {
            if (tooltipLength > tooltipWaitTime)
            {
                isShowingTooltip = true;

                tooltipContainer.gameObject.SetActive(true);
                tooltipHintContainer.SetActive(false);
                // Each new tooltip starts centred; the edge checks below may shift it in this same
                // frame.
                tooltipContainer.anchoredPosition = Vector2.zero;
            }
            else
            {
                tooltipContainer.gameObject.SetActive(false);
                tooltipHintContainer.SetActive(true);
            }
        }
        else
        {
            tooltipContainer.gameObject.SetActive(true);
            tooltipHintContainer.SetActive(false);
        }

        // Move the tooltip frame to stay on-screen

        Rect frameRect = tooltipFrame.rect;
        Vector2 cursorPosition = cursorRect.anchoredPosition;
        Rect canvasRect = rectTransform.rect;

        // Screen right
        float xRight = cursorPosition.x + frameRect.width / 2f - canvasRect.width + tooltipEdgePadding;
        // Treats the cursor position as measured from the canvas's left and bottom edges. Example:
        // canvas 1920 wide, frame 400, padding 20, cursor x 1800 gives 100, so the tooltip shifts
        // 100 left.
        if (xRight > 0f)
        {
            tooltipContainer.anchoredPosition = new Vector2(-xRight, 0);
        }

        // Screen left
        float xLeft = cursorPosition.x - frameRect.width / 2f - tooltipEdgePadding;
        // Example: cursor x 100 gives 100 - 200 - 20 = -120, a shift of 120 right. Applied after
        // the right check, so it wins when the frame is too wide for both.
        if (xLeft < 0f)
        {
            tooltipContainer.anchoredPosition = new Vector2(-xLeft, 0);
        }

        // Set the tooltip above or underneath the cursor
        // Prefer showing above the cursor first, but show it
        // underneath if it would get cut off on the top of the screen
        float topSpace = -canvasRect.height + cursorPosition.y + frameRect.height + tooltipAboveY + tooltipEdgePadding;
        // Example: canvas height 1080, cursor y 900, frame 150, above 20, padding 20 gives 10 > 0,
        // so the tooltip goes below.
        if (topSpace > 0)
        {
            // Below
            tooltipFrame.anchorMin = new Vector2(0.5f, 1f);
            tooltipFrame.anchorMax = new Vector2(0.5f, 1f);
            tooltipFrame.pivot = new Vector2(0.5f, 1f);
            tooltipFrame.anchoredPosition = new Vector2(0, tooltipBelowY);
            // The animation's end value follows the chosen side, so the animation targets the same
            // offset.
            tooltipFrame.GetComponent<GTAnimateAnchoredPosition>().endValue = new Vector2(0, tooltipBelowY);
        }
        else
        {
            // Above (default)
            tooltipFrame.anchorMin = new Vector2(0.5f, 0);
            tooltipFrame.anchorMax = new Vector2(0.5f, 0);
            tooltipFrame.pivot = new Vector2(0.5f, 0f);
            tooltipFrame.anchoredPosition = new Vector2(0, tooltipAboveY);
            tooltipFrame.GetComponent<GTAnimateAnchoredPosition>().endValue = new Vector2(0, tooltipAboveY);
        }

        // Save what the previous tooltip area was to know if it changed next frame
        previousTooltipArea = tooltipArea;
    }

    void CancelTooltip()
    {
        if (isTooltipable)
        {
            // Records when a tooltip session ended, only if one was active.
            lastTooltipTime = Time.time;
        }

        isTooltipable = false;
        isShowingTooltip = false;
        tooltipLength = 0;
        tooltipContainer.gameObject.SetActive(false);
        tooltipHintContainer.SetActive(false);
        tooltipContainer.anchoredPosition = Vector2.zero; // Reset the horizontal position
    }

    void SetCursor(GameObject cursor)
    {
        // Exactly one shape is active; passing any other object turns all five off.
        defaultCursor.SetActive(cursor == defaultCursor);
        pressingCursor.SetActive(cursor == pressingCursor);
        pointerCursor.SetActive(cursor == pointerCursor);
        draggableCursor.SetActive(cursor == draggableCursor);
        draggingCursor.SetActive(cursor == draggingCursor);
    }

    public void OnEnable()
    {
        Cursor.visible = false;
    }

    void OnApplicationFocus(bool focus)
    {
        // The system cursor returns while the window is unfocused; LateUpdate hides it again on
        // the next frame.
        Cursor.visible = focus;
    }

    void OnDisable()
    {
        Cursor.visible = true;
    }

    void OnDestroy()
    {
        Cursor.visible = true;
    }

    public enum CursorAreaType
    {
        Default,
        Clickable,
        Draggable,
    }
}

public class GTCursorArea : MonoBehaviour
{
    public GTCursor.CursorAreaType cursor;
    public bool canDragHorizontally;
    public bool canDragVertically;
}

public class GTTooltipArea : BaseTooltipArea
{
    public LocalizedText tooltipText;
    public string[] arguments;

    public override string GetText() => tooltipText.Format(arguments).ToString();
}
