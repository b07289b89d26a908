using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for AxisConfig.xaml. The controls bind to Data.AxisConfigData.
    /// </summary>
    public partial class AxisConfig : Page, IWizardPage
    {
        public AxisConfig(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.AxisConfig;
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
