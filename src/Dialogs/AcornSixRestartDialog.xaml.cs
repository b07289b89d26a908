using System.Windows;

namespace Wizard.Dialogs
{
    /// <summary>
    /// Asks the user to power-cycle the board before the control software starts again, so the
    /// board starts with the PLC program just written.
    /// </summary>
    public partial class AcornSixRestartDialog : Window
    {
        public AcornSixRestartDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when the user chose to restart the control software.
        /// </summary>
        public bool Result { get; private set; }

        public void SetStartingPosition(double x, double y)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = x;
            Top = y;
        }

        private void Restart_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }
    }
}
