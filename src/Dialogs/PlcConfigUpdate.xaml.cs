using System.Windows;

namespace Wizard.Dialogs
{
    /// <summary>
    /// Asked at start when the machine's PLC configuration is older than the shipped PLC program.
    /// Closing the window without a choice leaves both answers false, so nothing changes.
    /// </summary>
    public partial class PlcConfigUpdate : Window
    {
        public PlcConfigUpdate()
        {
            InitializeComponent();
        }

        public bool IsUpdating { get; private set; }

        public bool IsCustom { get; private set; }

        private void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            IsUpdating = true;
            Close();
        }

        private void ButtonCustom_Click(object sender, RoutedEventArgs e)
        {
            IsCustom = true;
            Close();
        }
    }
}
