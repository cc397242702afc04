/*
 * Object navigation variable that accepts a value when acceptAnyType is set, or when the
 * allowedType text appears in the name of the value's type or of a base type.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Navigation Object Variable", menuName = "Navigation/New Object Variable", order = 1)]
public class GTNavigationObjectVariable : GTNavigationVariableBase<object>
{
	[Header("Type Settings")]
	public bool acceptAnyType;
	public string allowedType;

	public override bool VerifyValueValidity(object value)
	{
		if (acceptAnyType) return true;

		Type currentType = value.GetType();
		// The trimmed, lowercased text is written back into the field. Matching is a lowercase
		// substring test, so "string" matches System.String, and "object" matches every type
		// through its base chain.
		allowedType = allowedType.Trim().ToLower();

		while (currentType != null)
		{
			if (currentType.ToString().ToLower().Contains(allowedType))
				return true;

			currentType = currentType.BaseType;
		}

		return false;
	}
}
