using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for HardwiredMPG.xaml. The controls bind to Data.HardwiredMPGData.
    /// </summary>
    public partial class HardwiredMPG : Page, IWizardPage
    {
        public HardwiredMPG(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.HardwiredMPG;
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
