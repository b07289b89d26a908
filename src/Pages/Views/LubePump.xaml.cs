using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for LubePump.xaml. The control binds to Data.LubePumpData.
    /// </summary>
    public partial class LubePump : Page, IWizardPage
    {
        public LubePump(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.LubePump;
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
