using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for AuxKeys.xaml. The controls bind to Data.AuxKeysData.
    /// </summary>
    public partial class AuxKeys : Page, IWizardPage
    {
        public AuxKeys(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.AuxKeys;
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
