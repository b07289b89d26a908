/*
 * Holds the process, program and title texts the window shows or compares against. There is one
 * program name and one title each for mill, lathe, router and plasma.
 */
namespace Wizard.Resources.Strings
{
    /// <summary>
    /// Names and titles the window shows or looks for.
    /// </summary>
    public static class PageText
    {
        public const string WizardProcessName = "CNCWizard";
        public const string Connected = "Connected";
        public const string Disconnected = "Disconnected";
        public const string MillProgramName = "cncm.exe";
        public const string LatheProgramName = "cnct.exe";
        public const string RouterProgramName = "cncr.exe";
        public const string PlasmaProgramName = "cncp.exe";
        public const string MillTitle = "CNC Wizard - Mill";
        public const string LatheTitle = "CNC Wizard - Lathe";
        public const string RouterTitle = "CNC Wizard - Router";
        public const string PlasmaTitle = "CNC Wizard - Plasma";
        /// <summary>
        /// Keeps its trailing space so that it can go directly in front of a title, giving "[DEV]
        /// CNC Wizard - Mill".
        /// </summary>
        public const string Develop = "[DEV] ";
        public const string SkinningConnect = "Skinning connection";
    }
}
