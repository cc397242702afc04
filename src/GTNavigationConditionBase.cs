/*
 * Base for navigation conditions: subclasses supply a raw test, and this class applies optional
 * inversion and turns a failed result into a redirect or a block on the shared check object.
 */
using UnityEngine;

public abstract class GTNavigationConditionBase : ScriptableObject {
    [Header("Invert result?")]
    [SerializeField]
    private bool _not;

    [Header("Redirect Settings")]
    [SerializeField]
    private GTScreenDefinition _redirectOnFalse;

    public bool Not => _not;
    public GTScreenDefinition RedirectOnFalse => _redirectOnFalse;

    /// <summary>
    /// A met condition writes nothing; an unmet one redirects when _redirectOnFalse is set and
    /// blocks otherwise.
    /// </summary>
    public void EvaluateConditionForNavigation(RunningNavigationCheckObject resultToWrite, GTScreenDefinition fromScreen, GTScreenDefinition toScreen) {
        if (IsConditionMet()) {
            return;
        }

        if (_redirectOnFalse != null) {
            resultToWrite.Redirect(_redirectOnFalse, $"The condition {this} was not met.");
        } else {
            resultToWrite.Block($"The condition {this} was not met.");
        }
    }

    /// <summary>
    /// With _not set, a raw result of true becomes false, so the condition fails.
    /// </summary>
    public bool IsConditionMet() {
        if (!_not) {
            return EvaluateCondition();
        }

        return !EvaluateCondition();
    }

    public abstract void ConsumeCondition(GTScreenDefinition byScreen);

    protected abstract bool EvaluateCondition();
}
