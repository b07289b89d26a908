namespace Wizard
{
    /// <summary>
    /// Which on-screen operator panel the control software shows.
    /// </summary>
    public enum JogPanelorVCP
    {
        VCP = 0,
        JogPanel = 1
    }
}
