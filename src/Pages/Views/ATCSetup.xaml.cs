using System;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for ATCSetup.xaml. The controls bind to Data.ATCSetupData and its
    /// changer objects, Data.RackMountBins and Data.FixedCarousel, except the grey code tool bits,
    /// which sit in an array that Load and Save copy. The A axis DRO flag is only shown: nothing
    /// saves it.
    /// </summary>
    public partial class ATCSetup : Page, IWizardPage
    {
        private readonly TextBox[] toolBits;
        private Data.ATCSetupData atcSetup;

        public ATCSetup(Data data)
        {
            InitializeComponent();
            ComboBoxAtcType.ItemsSource = Enum.GetValues(typeof(ATCTypes));
            ComboBoxToolLengthMethod.ItemsSource = Enum.GetValues(typeof(RackMountToolLengthMethod));
            toolBits = new[] { TextBoxToolBits1, TextBoxToolBits2, TextBoxToolBits3, TextBoxToolBits4, TextBoxToolBits5, TextBoxToolBits6, TextBoxToolBits7, TextBoxToolBits8 };
            Load(data);
        }

        public void Load(Data data)
        {
            atcSetup = data.ATCSetup;
            DataContext = data;
            for (var i = 0; i < toolBits.Length; i++)
            {
                toolBits[i].Text = atcSetup.ToolBits[i].ToString();
            }
        }

        /// <summary>
        /// The bindings have already written the other values. A tool bits value that does not
        /// convert keeps its old value.
        /// </summary>
        public bool Save()
        {
            for (var i = 0; i < toolBits.Length; i++)
            {
                if (int.TryParse(toolBits[i].Text, out var bits))
                {
                    atcSetup.ToolBits[i] = bits;
                }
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
