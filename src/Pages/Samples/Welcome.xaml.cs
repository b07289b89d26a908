using System.Windows.Controls;

namespace Wizard.Pages.Samples
{
    /// <summary>
    /// Shown at start and after a save.
    /// </summary>
    public partial class Welcome : Page
    {
        public Welcome()
        {
            InitializeComponent();
        }
    }
}
