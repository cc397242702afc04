/*
 * Integer navigation variable asset whose every value passes validation, so any assignment is
 * stored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Navigation Integer Variable", menuName = "Navigation/New Integer Variable", order = 1)]
public class GTNavigationIntegerVariable : GTNavigationVariableBase<int>
{
	public override bool VerifyValueValidity(int value)
	{
		return true;
	}
}
