namespace Wizard.Plc.Base
{
    /// <summary>
    /// Direction of a boundary function and of an axis' homing move.
    /// </summary>
    public enum Direction
    {
        Positive = 0,
        Negative = 1
    }
}
