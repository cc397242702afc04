/*
 * Compares an integer navigation variable with a fixed value, using one of six exact comparisons
 * chosen in the asset.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Navigation Integer Condition", menuName = "Navigation/New Integer Condition", order = 1)]
public class GTNavigationIntegerCondition : GTNavigation1VariableCondition<GTNavigationIntegerVariable> {
    public Comparison comparison;
    public int        checkValue;

    /// <summary>
    /// No tolerance is involved: with checkValue 5, GreaterOrEqualThan holds for 5 and 6 but not
    /// for 4.
    /// </summary>
    protected override bool EvaluateCondition() {
        switch (comparison) {
            case Comparison.Equal:
                return variable1.Value == checkValue;

            case Comparison.NotEqual:
                return variable1.Value != checkValue;

            case Comparison.GreaterThan:
                return variable1.Value > checkValue;

            case Comparison.LessThan:
                return variable1.Value < checkValue;

            case Comparison.GreaterOrEqualThan:
                return variable1.Value >= checkValue;

            case Comparison.LessOrEqualThan:
                return variable1.Value <= checkValue;

            // A comparison value that is not one of the enum members throws
            // ArgumentOutOfRangeException.
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    public enum Comparison {
        Equal,
        NotEqual,
        GreaterThan,
        LessThan,
        GreaterOrEqualThan,
        LessOrEqualThan
    }
}
