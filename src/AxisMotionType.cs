namespace Wizard
{
    /// <summary>
    /// Bit 0 of the axis property parameter: clear for linear, set for rotary.
    /// </summary>
    public enum AxisMotionType
    {
        Linear,
        Rotary
    }
}
