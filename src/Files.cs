namespace Wizard
{
    /// <summary>
    /// Files the window handles itself, in the control software's folder.
    /// </summary>
    public static class Files
    {
        /// <summary>
        /// Tells the control software that the wizard changed its settings.
        /// </summary>
        public const string ClientLock = "wizard.lock";
    }
}
