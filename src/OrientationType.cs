/// <summary>
/// A choice between a portrait and a landscape layout.
/// </summary>
public enum OrientationType
{
    Portrait,
    Landscape
}
