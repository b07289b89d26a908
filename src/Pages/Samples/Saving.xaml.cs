using System.Windows.Controls;

namespace Wizard.Pages.Samples
{
    /// <summary>
    /// Shown while the save runs; the window moves progressBar from the worker's progress reports.
    /// </summary>
    public partial class Saving : Page
    {
        public Saving()
        {
            InitializeComponent();
        }
    }
}
