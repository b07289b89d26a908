using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for AxesPairing.xaml. The controls bind to Data.PairedAxesData.
    /// </summary>
    public partial class AxesPairing : Page, IWizardPage
    {
        public AxesPairing(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.PairedAxes;
        }

        /// <summary>
        /// The bindings have already written the values.
        /// </summary>
        public bool Save()
        {
            return true;
        }

        /// <summary>
        /// The page shows no parameter numbers.
        /// </summary>
        public void Refresh()
        {
        }
    }
}
