using System;
using System.IO;

namespace Wizard.Exceptions
{
    /// <summary>
    /// A wizard failure. Building one appends it to the error log in the control software's
    /// folder, whether or not it is thrown.
    /// </summary>
    public class WizardException : Exception
    {
        private const string ErrorLog = "WizardErrors.log";

        public WizardException(string message) : this(message, null)
        {
        }

        public WizardException(string message, Exception innerException) : base(message, innerException)
        {
            try
            {
                File.AppendAllText(ErrorLog, DateTime.Now + " " + message + Environment.NewLine +
                    (innerException == null ? "" : innerException + Environment.NewLine));
            }
            catch (IOException)
            {
                // A log that cannot be written must not hide the failure itself.
            }
        }
    }
}
