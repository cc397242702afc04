/*
 * Tests whether a navigation variable has not yet been consumed, and can also require that it has
 * been set.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Navigation Variable Unconsumed Condition", menuName = "Navigation/New Variable Unconsumed Condition", order = 1)]
public class GTNavigationUnconsumedCondition : GTNavigation1VariableCondition<GTNavigationVariableRoot> {

    [Header("Other")]
    public bool varShouldBeSet = true;

    protected override bool EvaluateCondition() {
        // A missing variable throws an exception that includes this asset's name.
        if (variable1 == null) {
            throw new Exception("Variable " + name + " not set");
        }

        // With varShouldBeSet false, a variable that is unset but unconsumed also passes.
        if (varShouldBeSet) {
            return !variable1.IsVariableConsumed() && variable1.IsVariableSet();
        }

        return !variable1.IsVariableConsumed();
    }
}
