/*
 * An overlay canvas that may be open only while its definition allows it for the navigation's
 * current screen. Opening shows the object and tells the definition which screen it opened over.
 * It also registers an escape listener at overlay priority and plays or skips the in-transition.
 * Closing undoes these steps. An animated close waits until the out-transition completes before
 * hiding and calling definition.OnClosed. Escape closes the overlay with animation only if the
 * definition lets the user close it.
 */
using UnityEngine;

public class GTOverlayCanvas : GTBaseCanvas
{
    [Header("Definition")]
    public GTOverlayDefinition definition;

    protected override bool CanBeOpened(GTNavigation navigationManager)
    {
        return definition.CanOverlayBeOpenedForScreen(navigationManager.GetCurrentScreen());
    }

    public void CloseOverlay(bool animated)
    {
        Close(animated);
    }

    public void CloseOverlay()
    {
        Close(true);
    }

    protected override void DoOpenAnimated()
    {
        gameObject.SetActive(true);
        canvas.enabled = true;
        // The current screen here comes from GTNavigation.I, not from the manager passed to
        // CanBeOpened.
        definition.OnOpened(GTNavigation.I.GetCurrentScreen());
        // No listener is added when there is no escape command.
        GTCommands.I.GetEscapeCommand()?.AddOnStackExecuteListener(OnEscapeCommand, GTCommandPriority.Escape_Overlay);
        GTAnimate.PlayTransitionIn(this, GTNavigation.I.animationCategory);
    }

    protected override void DoOpenInstant()
    {
        gameObject.SetActive(true);
        canvas.enabled = true;
        definition.OnOpened(GTNavigation.I.GetCurrentScreen());
        GTCommands.I.GetEscapeCommand()?.AddOnStackExecuteListener(OnEscapeCommand, GTCommandPriority.Escape_Overlay);
        GTAnimate.EndTransitionIn(this, GTNavigation.I.animationCategory);
    }

    protected override void DoCloseAnimated()
    {
        // The listener is removed at once, so Escape cannot trigger the overlay again while it
        // fades out.
        GTCommands.I.GetEscapeCommand()?.RemoveOnStackExecuteListener(OnEscapeCommand);
        GTAnimate.PlayTransitionOut(this, GTNavigation.I.animationCategory).AddOnFullyCompletedListener(() =>
        {
            canvas.enabled = false;
            gameObject.SetActive(false);
            definition.OnClosed();
        });
    }

    /// <summary>
    /// Initialize also calls this before any open, so OnClosed and the listener removal run then as
    /// well.
    /// </summary>
    protected override void DoCloseInstant()
    {
        canvas.enabled = false;
        gameObject.SetActive(false);
        definition.OnClosed();
        GTCommands.I.GetEscapeCommand()?.RemoveOnStackExecuteListener(OnEscapeCommand);
        GTAnimate.EndTransitionOut(this, GTNavigation.I.animationCategory);
    }

    private bool OnEscapeCommand(out bool passthrough)
    {
        // Pass through the escape command if the overlay can't be closed by the user
        passthrough = !definition.canBeClosedByUser;
        // Example: with canBeClosedByUser false, passthrough is true and the result is false, so
        // nothing is closed.
        if(IsOpen() && definition.canBeClosedByUser)
        {
            CloseOverlay();
            return true;
        }
        return false;
    }

    protected override void OnInitialize()
    {
    }
}
