namespace Wizard
{
    /// <summary>
    /// USB operator control; PCKeyboard writes 0 to the jog panel display options.
    /// </summary>
    public enum USBOperatorControl
    {
        PCKeyboard = 0,
        JogPanel = 1
    }
}
