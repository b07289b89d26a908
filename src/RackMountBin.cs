namespace Wizard
{
    /// <summary>
    /// One bin of a rack mount tool changer. ClearingAxis 1 is X, 2 is Y, anything else no offset.
    /// </summary>
    public class RackMountBin
    {
        public int BinNumber { get; set; }
        public double XPosition { get; set; }
        public double YPosition { get; set; }
        public double DistancetoClear { get; set; }
        public double ZHeight { get; set; }
        public int ClearingAxis { get; set; }
    }
}
