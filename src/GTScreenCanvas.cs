/*
 * A screen canvas may be open only while the navigation's current screen is its own definition.
 * OpenScreen asks navigation to move to that definition instead of opening the canvas directly.
 * The open and close hooks follow the overlay pattern, with the escape listener registered at
 * screen priority. An animated close hides the object only after the out-transition completes.
 * Escape navigates to the definition's goToScreenOnEscape, optionally behind a confirm popup that
 * has a title or not.
 */
using UnityEngine;

public class GTScreenCanvas : GTBaseCanvas
{
    [Header("Definition")]
    public GTScreenDefinition definition;
    [Buttons("Open Now", "OpenScreenDebug")] public ButtonsContainer open;

    protected override bool CanBeOpened(GTNavigation navigationManager)
    {
        return navigationManager.GetCurrentScreen() == definition;
    }

    private void OpenScreenDebug()
    {
        // The debug entry reports FLOW as the trigger cause.
        OpenScreen(NavigationTriggerCause.FLOW);
    }

    public void OpenScreen(NavigationTriggerCause cause)
    {
        // This only requests navigation; the canvas itself is opened or closed by the base-class
        // checks against the current screen.
        GTNavigation.I.NavigateToScreen(definition, cause);
    }

    protected override void DoOpenAnimated()
    {
        gameObject.SetActive(true);
        canvas.enabled = true;
        GTCommands.I.GetEscapeCommand().AddOnStackExecuteListener(OnEscapeCommand, GTCommandPriority.Escape_Screen);
        GTAnimate.PlayTransitionIn(this, GTNavigation.I.animationCategory);
    }

    protected override void DoOpenInstant()
    {
        gameObject.SetActive(true);
        canvas.enabled = true;
        GTCommands.I.GetEscapeCommand().AddOnStackExecuteListener(OnEscapeCommand, GTCommandPriority.Escape_Screen);
        GTAnimate.EndTransitionIn(this, GTNavigation.I.animationCategory);
    }

    protected override void DoCloseAnimated()
    {
        GTCommands.I.GetEscapeCommand().RemoveOnStackExecuteListener(OnEscapeCommand);
        GTAnimate.PlayTransitionOut(this, GTNavigation.I.animationCategory).AddOnFullyCompletedListener(() =>
        {
            canvas.enabled = false;
            gameObject.SetActive(false);
        });
    }

    protected override void DoCloseInstant()
    {
        canvas.enabled = false;
        gameObject.SetActive(false);
        GTCommands.I.GetEscapeCommand().RemoveOnStackExecuteListener(OnEscapeCommand);
        GTAnimate.EndTransitionOut(this, GTNavigation.I.animationCategory);
    }

    private bool OnEscapeCommand(out bool passthrough)
    {
        // With no target screen, Escape is neither handled nor blocked here.
        if(definition.goToScreenOnEscape == null)
        {
            // No valid screen to go to, do not intercept
            passthrough = true;
            return false;
        }

        // passthrough is false as soon as a target exists, even while a confirm popup is still
        // waiting for an answer.
        passthrough = false;
        // Else we trigger the navigation to this screen 
        if(definition.showConfirmPopup)
        {
            // A null confirmTitle selects the popup overload that takes only a message.
            if(definition.confirmTitle != null)
            {
                GTPopup.ShowConfirmPopup(definition.confirmTitle, definition.confirmMessage, () =>
                {
                    // Navigation runs only in the popup's confirm callback and is tagged as a
                    // keyboard command.
                    GTNavigation.I.NavigateToScreen(definition.goToScreenOnEscape, NavigationTriggerCause.KEYBOARD_COMMAND);
                });
            }
            else
            {
                GTPopup.ShowConfirmPopup(definition.confirmMessage, () =>
                {
                    GTNavigation.I.NavigateToScreen(definition.goToScreenOnEscape, NavigationTriggerCause.KEYBOARD_COMMAND);
                });
            }
        }
        else
        {
            GTNavigation.I.NavigateToScreen(definition.goToScreenOnEscape, NavigationTriggerCause.KEYBOARD_COMMAND);
        }
        // The result is false in every branch; only passthrough separates the intercepting case
        // from the case with no target.
        return false;
    }

    protected override void OnInitialize()
    {
    }
}
