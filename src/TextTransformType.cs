/// <summary>
/// Four ways to transform text case, chosen by value elsewhere.
/// </summary>
public enum TextTransformType
{
    Normal,
    Capitalize,
    Lowercase,
    Uppercase
}
