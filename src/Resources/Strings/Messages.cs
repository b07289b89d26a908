/*
 * Holds the texts the wizard shows in message boxes and in its startup error queue. A text with
 * {n} places goes through String.Format, so its caller must pass at least as many arguments as the
 * highest n plus one, or String.Format throws a FormatException. A text with no places can be
 * shown as it stands.
 */
namespace Wizard.Resources.Strings
{
    /// <summary>
    /// Texts of the wizard's messages. {n} marks a String.Format argument.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// MessageUtils uses this as the caption of every box it opens, whatever the icon.
        /// </summary>
        public const string MessageboxTitle = "CNC Wizard";
        public const string DirNotMatch = "The two lists are not of the same type.";
        /// <summary>
        /// Takes three arguments in this order: parameter, value, code. For example, 911, 0 and
        /// Success give "Reading parameter 911 failed (value 0, code Success)."
        /// </summary>
        public const string GettingParamFailed = "Reading parameter {0} failed (value {1}, code {2}).";
        public const string SettingParamFailed = "Writing a parameter to the control software failed.";
        /// <summary>
        /// {0} goes before "jog rate" and {1} after "axis", so the rate's name comes first and the
        /// axis second.
        /// </summary>
        public const string MaxRateisLess = "The maximum rate is less than the {0} jog rate on axis {1}.";
        public const string AskToNavigateProbeSetup = "Go to the Probe Setup page?";
        public const string AskToNavigateToolTouchOff = "Go to the Tool Touch Off page?";
        public const string CantConnect = "The wizard cannot connect to the control software or the board and will now exit.";
        public const string CantReconnect = "Connecting to the control software failed.";
        public const string CantCreateClientLock = "The client lock file could not be created or deleted.";
        /// <summary>
        /// Worded for a Yes/No box, where Yes keeps waiting. The blank line from \n\n sets the exit
        /// hint apart.
        /// </summary>
        public const string WizardHasTimedOut = "The control software does not answer. Keep waiting?\n\nChoose No to exit the wizard.";
        public const string AskSave = "Save the settings to the control software?";
        public const string SaveSkinningDisconnected = "The settings cannot be saved because the control software is not connected.";
        public const string SaveFailed = "Saving the settings failed.";
        public const string FailedtoSave = "Saving to the control software failed.";
        public const string ShutdownWarning = "The control software will now close to apply the PLC changes.";
        public const string AskForPowerCycle = "Power-cycle the controller, then choose OK to restart the control software.";
        public const string SaveComplete = "The settings were saved.";
        public const string UpdateSuccess = "The PLC configuration was updated.";
        public const string PLCUpdateFailed = "The PLC configuration could not be updated.";
        /// <summary>
        /// Plc.Manager queues this when loading the configuration throws. The text holds because
        /// the manager then builds a new configuration with no input assigned.
        /// </summary>
        public const string PlcConfigNotRead = "The PLC configuration could not be read, so no inputs are assigned.";
        public const string RPMandEncoderError = "An RPM sensor input and the spindle encoder cannot both be selected.";
        /// <summary>
        /// {0} is the lowest allowed value and {1} the highest.
        /// </summary>
        public const string CheckLimit = "The value must be between {0} and {1}.";
        public const string InvalidValue = "The value is not a valid number.";
        public const string BitMessage = "Only 0 or 1 is allowed.";
        public const string DoubleMessage = "The value must be a number.";
        public const string PositiveDouble = "The value must be a positive number.";
        public const string NegativeDouble = "The value must be a negative number or 0.";
        public const string IsInterger = "The value must be a whole number of 0 or more.";
        public const string IsAxisNumber = "The value must be an axis number from 1 to 6.";
    }
}
