using UnityEngine;

/// <summary>
/// This class represents a navigation condition that involves two variables.
/// </summary>
/// <typeparam name="T">The type of variable used in the condition.</typeparam>
public abstract class GTNavigation2VariablesCondition<T> : GTNavigationConditionBase where T : GTNavigationVariableRoot
{
    [Header("Variables to check")]
    public T variable1;
    public T variable2;

    /// <summary>
    /// Both variables are consumed for the screen, variable1 first, even though the condition
    /// checks them together.
    /// </summary>
    public override void ConsumeCondition(GTScreenDefinition byScreen)
    {
        variable1.ConsumeVariable(byScreen);
        variable2.ConsumeVariable(byScreen);
    }
}
