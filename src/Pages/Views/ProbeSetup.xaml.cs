using System;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for ProbeSetup.xaml. The controls bind to Data.ProbingData, except the jog
    /// rates of axes 1-6, which sit in arrays that Load and Save copy.
    /// </summary>
    public partial class ProbeSetup : Page, IWizardPage
    {
        private readonly TextBox[] slowJog;
        private readonly TextBox[] fastMinusJog;
        private readonly TextBox[] fastPlusJog;
        private Data.ProbingData probing;

        public ProbeSetup(Data data)
        {
            InitializeComponent();
            ComboBoxProbeType.ItemsSource = Enum.GetValues(typeof(ProbeType));
            ComboBoxProbeInputType.ItemsSource = Enum.GetValues(typeof(InputType));
            slowJog = new[] { TextBoxSlowJog1, TextBoxSlowJog2, TextBoxSlowJog3, TextBoxSlowJog4, TextBoxSlowJog5, TextBoxSlowJog6 };
            fastMinusJog = new[] { TextBoxFastMinusJog1, TextBoxFastMinusJog2, TextBoxFastMinusJog3, TextBoxFastMinusJog4, TextBoxFastMinusJog5, TextBoxFastMinusJog6 };
            fastPlusJog = new[] { TextBoxFastPlusJog1, TextBoxFastPlusJog2, TextBoxFastPlusJog3, TextBoxFastPlusJog4, TextBoxFastPlusJog5, TextBoxFastPlusJog6 };
            Load(data);
        }

        public void Load(Data data)
        {
            probing = data.Probing;
            DataContext = probing;
            for (var i = 0; i < slowJog.Length; i++)
            {
                slowJog[i].Text = probing.ProbeSlowJog[i].ToString();
                fastMinusJog[i].Text = probing.ProbeFastMinusJog[i].ToString();
                fastPlusJog[i].Text = probing.ProbeFastPlusJog[i].ToString();
            }
        }

        /// <summary>
        /// The bindings have already written the other values. A jog rate that does not convert
        /// keeps its old value.
        /// </summary>
        public bool Save()
        {
            for (var i = 0; i < slowJog.Length; i++)
            {
                if (double.TryParse(slowJog[i].Text, out var slow))
                {
                    probing.ProbeSlowJog[i] = slow;
                }
                if (double.TryParse(fastMinusJog[i].Text, out var fastMinus))
                {
                    probing.ProbeFastMinusJog[i] = fastMinus;
                }
                if (double.TryParse(fastPlusJog[i].Text, out var fastPlus))
                {
                    probing.ProbeFastPlusJog[i] = fastPlus;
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
