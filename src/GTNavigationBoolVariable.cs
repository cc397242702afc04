/*
 * Bool navigation variable asset whose every value passes validation, so any assignment is stored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Navigation Bool Variable", menuName = "Navigation/New Bool Variable", order = 1)]
public class GTNavigationBoolVariable : GTNavigationVariableBase<bool>
{
	public override bool VerifyValueValidity(bool value)
	{
		return true;
	}
}
