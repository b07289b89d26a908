using System.Windows.Controls;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for AdvAxisConfig.xaml. The settings are the static drive settings of Axis,
    /// which a binding cannot reach, so Load fills the controls and Save reads them back.
    /// </summary>
    public partial class AdvAxisConfig : Page, IWizardPage
    {
        /// <summary>
        /// Index i is axis i + 1, which is bit i of Axis.AxisInversion.
        /// </summary>
        private readonly CheckBox[] inversionCheckBoxes;

        public AdvAxisConfig(Data data)
        {
            InitializeComponent();
            inversionCheckBoxes = new[]
            {
                CheckBoxInversion1, CheckBoxInversion2, CheckBoxInversion3,
                CheckBoxInversion4, CheckBoxInversion5, CheckBoxInversion6
            };
            Load(data);
        }

        public void Load(Data data)
        {
            TextBoxDriveFaultDelay.Text = Axis.DriveFaultDelay.ToString();
            TextBoxStepFrequency.Text = Axis.StepFrequency.ToString();
            for (var i = 0; i < inversionCheckBoxes.Length; i++)
            {
                inversionCheckBoxes[i].IsChecked = GeneralUtils.IsBitSet(Axis.AxisInversion, i);
            }
        }

        /// <summary>
        /// Text that is not a number keeps the old value.
        /// </summary>
        public bool Save()
        {
            if (double.TryParse(TextBoxDriveFaultDelay.Text, out var driveFaultDelay))
            {
                Axis.DriveFaultDelay = driveFaultDelay;
            }
            if (double.TryParse(TextBoxStepFrequency.Text, out var stepFrequency))
            {
                Axis.StepFrequency = stepFrequency;
            }
            for (var i = 0; i < inversionCheckBoxes.Length; i++)
            {
                Axis.AxisInversion = GeneralUtils.ModifyBit(Axis.AxisInversion, i, inversionCheckBoxes[i].IsChecked == true);
            }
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
