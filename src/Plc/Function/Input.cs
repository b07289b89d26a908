namespace Wizard.Plc.Function
{
    /// <summary>
    /// A plain input function, such as E-stop OK or probe tripped.
    /// </summary>
    public class Input : Base.Function
    {
    }
}
