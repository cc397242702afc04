/*
 * Passes when a string navigation variable matches any entry in a configured list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (fileName = "Navigation String Equals Condition", menuName = "Navigation/New String Equals Condition", order = 1)]
public class GTNavigationStringEqualsCondition : GTNavigation1VariableCondition<GTNavigationStringVariable> {
    public List<string> compareWith;
    public bool         caseInvariant = true;

    protected override bool EvaluateCondition() {
        // Both sides are trimmed and, when caseInvariant is set, upper-cased, so ' yes' matches
        // 'YES'; an empty list never matches.
        if (caseInvariant) {
            var value = variable1.Value.Trim().ToUpper();
            return compareWith.Find(str => str.Trim().ToUpper().Equals(value)) != null;
        } else {
            var value = variable1.Value.Trim();
            return compareWith.Find(str => str.Trim().Equals(value)) != null;
        }
    }
}
