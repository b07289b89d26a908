using System.Windows.Controls;

namespace Wizard.Pages.Samples
{
    /// <summary>
    /// The only page shown when the board reports revision -1, whose firmware cannot be configured.
    /// </summary>
    public partial class FirmwareUpdate : Page
    {
        public FirmwareUpdate()
        {
            InitializeComponent();
        }
    }
}
