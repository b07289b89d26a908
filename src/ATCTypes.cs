namespace Wizard
{
    /// <summary>
    /// Tool changer kinds; the values are the ATC_TYPE codes.
    /// </summary>
    public enum ATCTypes
    {
        NONE = 0,
        Carousel = 1,
        CounterTurret = 2,
        GreyCode2 = 3,
        GreyCode1 = 4,
        TimeTurret = 5,
        AxisDrivenTurret = 6,
        RackMount = 7
    }
}
