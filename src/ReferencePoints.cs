namespace Wizard
{
    /// <summary>
    /// Workpiece reference points. The control numbers them from 1, so G28 is point 1 and G30 point 2.
    /// </summary>
    public enum ReferencePoints
    {
        G28,
        G30
    }
}
