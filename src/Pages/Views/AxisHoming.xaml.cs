using System;
using System.Linq;
using System.Windows.Controls;
using Wizard.Plc.Base;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for AxisHoming.xaml. The controls bind to Data.AxisHomingData, and one row
    /// per labelled axis of Data.Axes binds to its homing direction, which Homing.Manager writes to
    /// the homing program on save.
    /// </summary>
    public partial class AxisHoming : Page, IWizardPage
    {
        public AxisHoming(Data data)
        {
            InitializeComponent();
            ComboBoxHomingType.ItemsSource = Enum.GetValues(typeof(HomeType));
            ComboBoxHomingFileType.ItemsSource = Enum.GetValues(typeof(HomeFileType));
            Resources["Directions"] = Enum.GetValues(typeof(Direction));
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.AxisHoming;
            ItemsControlAxes.ItemsSource = data.Axes.Where(axis => axis.Label != 'N').ToList();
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
