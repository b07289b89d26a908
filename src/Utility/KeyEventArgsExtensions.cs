using System.Windows.Input;

namespace Wizard.Utility
{
    public static class KeyEventArgsExtensions
    {
        /// <summary>
        /// The key pressed; with Alt held WPF reports Key.System and the key itself in SystemKey.
        /// </summary>
        public static Key RealKey(this KeyEventArgs e)
        {
            return e.Key == Key.System ? e.SystemKey : e.Key;
        }
    }
}
