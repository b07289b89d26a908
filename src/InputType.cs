namespace Wizard
{
    /// <summary>
    /// State of a PLC input when nothing triggers it. Saved to the control as its int value.
    /// </summary>
    public enum InputType
    {
        NormallyOpen,
        NormallyClosed
    }
}
