using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for WizardPreferences.xaml. The controls bind to MainWindow.wizardSettings.
    /// </summary>
    public partial class WizardPreferences : Page, IWizardPage
    {
        public WizardPreferences(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = MainWindow.wizardSettings;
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
