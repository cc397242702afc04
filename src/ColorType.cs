/// <summary>
/// The colour model a ColorSpace works in. RGB is the default.
/// </summary>
public enum ColorType
{
    RGB,
    HSV
}
