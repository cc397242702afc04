/*
 * String navigation variable asset whose every value passes validation, so any assignment is
 * stored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Navigation String Variable", menuName = "Navigation/New String Variable", order = 1)]
public class GTNavigationStringVariable : GTNavigationVariableBase<string>
{
	public override bool VerifyValueValidity(string value)
	{
		return true;
	}
}
