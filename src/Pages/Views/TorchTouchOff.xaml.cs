using System;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for TorchTouchOff.xaml. The controls bind to Data.TorchTouchOffData.
    /// </summary>
    public partial class TorchTouchOff : Page, IWizardPage
    {
        public TorchTouchOff(Data data)
        {
            InitializeComponent();
            ComboBoxFloatSwitchInputType.ItemsSource = Enum.GetValues(typeof(InputType));
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.TorchTouchOff;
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
