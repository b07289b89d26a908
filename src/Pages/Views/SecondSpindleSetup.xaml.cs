using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for SecondSpindleSetup.xaml. The controls bind to Data.SecondSpindleSetupData.
    /// </summary>
    public partial class SecondSpindleSetup : Page, IWizardPage
    {
        public SecondSpindleSetup(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.SecondSpindleSetup;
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
