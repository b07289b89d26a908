using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for PWMSetup.xaml. The controls bind to Data.PWMSetupData. PWM enabled is
    /// only shown: Load works it out from the frequency and nothing saves it.
    /// </summary>
    public partial class PWMSetup : Page, IWizardPage
    {
        public PWMSetup(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.PWMSetup;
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
