namespace Wizard
{
    /// <summary>
    /// Settings of a fixed carousel tool changer.
    /// </summary>
    public class FixedCarousel
    {
        public bool IsFixedCarousel { get; set; }
        public double DistanceToClear { get; set; }
        public int ClearingAxis { get; set; }
        public bool MoveOnlyClearanceAndZAxis { get; set; }
    }
}
