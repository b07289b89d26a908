namespace Wizard
{
    /// <summary>
    /// Fixed sizes and times the wizard works with.
    /// </summary>
    public static class Constants
    {
        public const int NumAxes = 6;

        /// <summary>
        /// Rack mount tool changer bins. Their tool bits are the parameters from 831 on.
        /// </summary>
        public const int RackMountBins = 12;

        /// <summary>
        /// Tool bits a grey code turret saves; at most RackMountBins.
        /// </summary>
        public const int ToolBitCount = 8;

        /// <summary>
        /// Milliseconds to wait for the control software before offering to quit.
        /// </summary>
        public const double ConnectionTimeoutTime = 60000;
    }
}
