namespace Wizard
{
    /// <summary>
    /// Whether the control shows the active G codes.
    /// </summary>
    public enum DisplayActiveGCodes
    {
        Off = 0,
        On = 1
    }
}
