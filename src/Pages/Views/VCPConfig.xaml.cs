using System;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for VCPConfig.xaml. The controls bind to Data.VCPConfigData.
    /// </summary>
    public partial class VCPConfig : Page, IWizardPage
    {
        public VCPConfig(Data data)
        {
            InitializeComponent();
            ComboBoxVCPorJogPanel.ItemsSource = Enum.GetValues(typeof(JogPanelorVCP));
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.VCPConfig;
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
