namespace Wizard
{
    /// <summary>
    /// Homing mode at power up.
    /// </summary>
    public enum HomeType
    {
        Switch,
        Jog,
        RefMark_HS
    }
}
