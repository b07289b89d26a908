namespace Wizard.CncSystem
{
    /// <summary>
    /// The control system as a whole. Data keeps one; nothing reads it yet.
    /// </summary>
    public class Manager
    {
    }
}
