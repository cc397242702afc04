/*
 * Float navigation variable asset whose every value passes validation, so any assignment is
 * stored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Navigation Float Variable", menuName = "Navigation/New Float Variable", order = 1)]
public class GTNavigationFloatVariable : GTNavigationVariableBase<float>
{
	public override bool VerifyValueValidity(float value)
	{
		return true;
	}
}
