/*
 * Collects the verdict of every check for one navigation attempt. It starts as ALLOWED, and checks
 * may block it, redirect it or queue popups that must be accepted first. Once a block that is not
 * ignored has been recorded, later redirects and popups are dropped. IgnoreBlocking hides blocks
 * from IsBlocked without changing the stored result.
 */
using System.Collections.Generic;
using UnityEngine;

public class RunningNavigationCheckObject {
    /// <summary>
    /// Pooled and created with the first popup; null means there are no popups, and HasPopup treats
    /// it as empty.
    /// </summary>
    private List<GTPopup.Setup> requiredPopups;
    private bool                ignoreBlocking;

    public NavigationCheckValue result { get; private set; }
    public GTScreenDefinition fromScreen { get; private set; }
    public GTScreenDefinition toScreen { get; private set; }
    public NavigationTriggerCause triggerCause { get; private set; }
    public GTScreenDefinition redirectToScreen { get; private set; }

    public RunningNavigationCheckObject(GTScreenDefinition fromScreen, GTScreenDefinition toScreen, NavigationTriggerCause triggerCause) {
        result = NavigationCheckValue.ALLOWED;
        this.fromScreen = fromScreen;
        this.toScreen = toScreen;
        this.triggerCause = triggerCause;
    }

    public void IgnoreBlocking() {
        ignoreBlocking = true;
    }

    public bool IsAllowed() {
        return result == NavigationCheckValue.ALLOWED;
    }

    public bool IsRedirect() {
        return result == NavigationCheckValue.REDIRECT;
    }

    public bool HasPopup() {
        return !requiredPopups.IsNullOrEmpty();
    }

    /// <summary>
    /// With ignoreBlocking set, this is false even after Block, so navigation continues.
    /// </summary>
    public bool IsBlocked() {
        return !ignoreBlocking && result == NavigationCheckValue.BLOCKED;
    }

    public GTPopup.Setup PopPopup() {
        return requiredPopups.Pop();
    }

    /// <summary>
    /// Records BLOCKED and logs an error even when blocking is ignored.
    /// </summary>
    public void Block(string reasonForBlock) {
        result = NavigationCheckValue.BLOCKED;

        Debug.LogError($"Could not allow transition from {fromScreen} to {toScreen}, because: {reasonForBlock}");
    }

    public void Popup(GTPopup.Setup popupSetup, string reasonForPopup) {
        if (IsBlocked()) {
            return;
        }

        ListPool.GetEmptyListIfNull(ref requiredPopups);
        requiredPopups.Add(popupSetup);

        Debug.Log($"Transition from {fromScreen} to {toScreen} is delayed, because: {reasonForPopup}");
    }

    /// <summary>
    /// Only one redirectToScreen is kept, so a later redirect replaces the target of an earlier
    /// one.
    /// </summary>
    public void Redirect(GTScreenDefinition redirectToScreen, string reasonForRedirect) {
        if (IsBlocked()) {
            return;
        }

        this.redirectToScreen = redirectToScreen;

        result = NavigationCheckValue.REDIRECT;

        Debug.LogWarning($"Transition from {fromScreen} to {toScreen} is redirected, because: {reasonForRedirect}");
    }

    /// <summary>
    /// Returns the popup list to the pool; the processor calls this when it replaces this object or
    /// cleans up.
    /// </summary>
    public void CleanUp() {
        ListPool.Put(ref requiredPopups);
    }
}
