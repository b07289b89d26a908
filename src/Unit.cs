namespace Wizard
{
    /// <summary>
    /// Units of measure for lengths.
    /// </summary>
    public enum Unit
    {
        Imperial,
        Metric
    }
}
