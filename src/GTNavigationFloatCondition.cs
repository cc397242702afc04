/*
 * Compares a float navigation variable with a fixed value, using a tolerance only for the equality
 * tests.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Navigation Float Condition", menuName = "Navigation/New Float Condition", order = 1)]
public class GTNavigationFloatCondition : GTNavigation1VariableCondition<GTNavigationFloatVariable> {
    public Comparison comparison;
    public float      checkValue;
    public float      tolerance = 0.001f;

    /// <summary>
    /// Equality uses a strict band: with checkValue 1 and tolerance 0.001, a value of 1.0005 is
    /// Equal, while a difference of exactly the tolerance is neither Equal nor NotEqual. Ordering
    /// comparisons ignore the tolerance.
    /// </summary>
    protected override bool EvaluateCondition() {
        switch (comparison) {
            case Comparison.Equal:
                return System.Math.Abs(variable1.Value - checkValue) < tolerance;

            case Comparison.NotEqual:
                return System.Math.Abs(variable1.Value - checkValue) > tolerance;

            case Comparison.GreaterThan:
                return variable1.Value > checkValue;

            case Comparison.LessThan:
                return variable1.Value < checkValue;

            case Comparison.GreaterOrEqualThan:
                return variable1.Value >= checkValue;

            case Comparison.LessOrEqualThan:
                return variable1.Value <= checkValue;

            // Any comparison value outside the six enum members throws.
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
