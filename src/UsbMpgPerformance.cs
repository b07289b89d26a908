/*
 * Three response levels, implicitly numbered 0 to 2, ordered from smooth to quick.
 */
namespace Wizard
{
    public enum UsbMpgPerformance
    {
        SmoothResponse,
        BalancedResponse,
        QuickResponse
    }
}
