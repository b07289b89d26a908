namespace Wizard
{
    /// <summary>
    /// How a rack mount tool changer measures tool length; NONE turns on enhanced ATC.
    /// </summary>
    public enum RackMountToolLengthMethod
    {
        NONE = 0,
        ToolTouchOff = 1
    }
}
