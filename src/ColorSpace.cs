/*
 * Holds one ColorType value in a static field, shared by every caller rather than stored per
 * instance.
 */
using UnityEngine;

public class ColorSpace
{
	#region variables
	public static ColorType type;
	#endregion
}
