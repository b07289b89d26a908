namespace Wizard
{
    /// <summary>
    /// Kind of probe, saved as its int value to the probe type parameter.
    /// </summary>
    public enum ProbeType
    {
        Conductive,
        KP3
    }
}
