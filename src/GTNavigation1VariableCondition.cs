using UnityEngine;

/// <summary>
/// This class represents a navigation condition with a single variable.
/// </summary>
/// <typeparam name="T">The type of variable used in the condition.</typeparam>
public abstract class GTNavigation1VariableCondition<T> : GTNavigationConditionBase where T : GTNavigationVariableRoot
{
    [Header("Variable to check")]
    public T variable1;

    /// <summary>
    /// Consumes the single variable on behalf of the screen that used this condition.
    /// </summary>
    public override void ConsumeCondition(GTScreenDefinition byScreen)
    {
        variable1.ConsumeVariable(byScreen);
    }
}
