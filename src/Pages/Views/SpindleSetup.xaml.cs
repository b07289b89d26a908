using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for SpindleSetup.xaml. The controls bind to Data.SpindleSetupData, except
    /// the high range speeds, which are public fields that Load and Save copy. The rigid tapping
    /// settings are on the Rigid Tapping page.
    /// </summary>
    public partial class SpindleSetup : Page, IWizardPage
    {
        private Data.SpindleSetupData spindleSetup;

        public SpindleSetup(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            spindleSetup = data.SpindleSetup;
            DataContext = spindleSetup;
            TextBoxMaxSpeed.Text = spindleSetup.spindleMaxSpeed.ToString();
            TextBoxMinSpeed.Text = spindleSetup.spindleMinSpeed.ToString();
        }

        /// <summary>
        /// The bindings have already written the other values. A speed that does not convert keeps
        /// its old value.
        /// </summary>
        public bool Save()
        {
            if (double.TryParse(TextBoxMaxSpeed.Text, out var maxSpeed))
            {
                spindleSetup.spindleMaxSpeed = maxSpeed;
            }
            if (double.TryParse(TextBoxMinSpeed.Text, out var minSpeed))
            {
                spindleSetup.spindleMinSpeed = minSpeed;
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
