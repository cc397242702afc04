using System;

/// <summary>
/// Inspector-only: shows the field's value without letting it be edited. It does nothing at run
/// time.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ReadOnlyAttribute : Attribute
{
}
