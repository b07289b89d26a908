namespace Wizard
{
    /// <summary>
    /// The DB25 header: 0 is the parallel header, any other value the MPG header.
    /// </summary>
    public enum Header
    {
        Parallel = 0,
        MPG = 1
    }
}
