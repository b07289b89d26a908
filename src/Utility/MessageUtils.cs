using System.Windows;
using Wizard.Resources.Strings;

namespace Wizard.Utility
{
    /// <summary>
    /// Message boxes with the wizard's caption. They have no owner window, so the worker and timer
    /// threads can show them too.
    /// </summary>
    public static class MessageUtils
    {
        public static MessageBoxResult ShowErrorMessage(string message, MessageBoxButton button = MessageBoxButton.OK)
        {
            return MessageBox.Show(message, Messages.MessageboxTitle, button, MessageBoxImage.Error);
        }

        public static MessageBoxResult ShowWarningMessage(string message, MessageBoxButton button = MessageBoxButton.OK)
        {
            return MessageBox.Show(message, Messages.MessageboxTitle, button, MessageBoxImage.Warning);
        }

        public static MessageBoxResult ShowInfoMessage(string message, MessageBoxButton button)
        {
            return MessageBox.Show(message, Messages.MessageboxTitle, button, MessageBoxImage.Information);
        }

        public static MessageBoxResult ShowQuestionMessage(string message, MessageBoxButton button)
        {
            return MessageBox.Show(message, Messages.MessageboxTitle, button, MessageBoxImage.Question);
        }
    }
}
