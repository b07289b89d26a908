using System;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for ControlPeriph.xaml. The controls bind to Data.InputDevicesData.
    /// </summary>
    public partial class ControlPeriph : Page, IWizardPage
    {
        public ControlPeriph(Data data)
        {
            InitializeComponent();
            ComboBoxUSBOperatorControl.ItemsSource = Enum.GetValues(typeof(USBOperatorControl));
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.InputDevices;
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
