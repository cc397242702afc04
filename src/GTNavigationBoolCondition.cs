/*
 * Holds exactly when the single bool navigation variable's Value is true.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Navigation Bool Condition", menuName = "Navigation/New Bool Condition", order = 1)]
public class GTNavigationBoolCondition : GTNavigation1VariableCondition<GTNavigationBoolVariable>
{
    protected override bool EvaluateCondition()
    {
        return variable1.Value;
    }
}
