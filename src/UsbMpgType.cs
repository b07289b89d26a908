/*
 * USB MPG types; None is 0, so it is the enum's default value.
 */
namespace Wizard
{
    public enum UsbMpgType
    {
        None,
        CWP4,
        WMP4,
        WMP6,
        WMP4PLASMA
    }
}
