using System;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for MPG.xaml. The controls bind to Data.WirelessMpgData.
    /// </summary>
    public partial class MPG : Page, IWizardPage
    {
        public MPG(Data data)
        {
            InitializeComponent();
            ComboBoxUsbMpgType.ItemsSource = Enum.GetValues(typeof(UsbMpgType));
            ComboBoxUsbMpgPerformance.ItemsSource = Enum.GetValues(typeof(UsbMpgPerformance));
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.WirelessMpg;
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
