namespace Wizard
{
    /// <summary>
    /// How the DRO shows a rotary axis: by the shortest distance (0) or as a plain position (1).
    /// </summary>
    public enum RotaryDRODisplayType
    {
        Shortest = 0,
        Standard = 1
    }
}
