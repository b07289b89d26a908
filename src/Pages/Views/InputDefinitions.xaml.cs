using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Wizard.Plc;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for InputDefinitions.xaml. One row per PLC function of Data.Plc.Definitions.All;
    /// the rows bind to the definitions.
    /// </summary>
    public partial class InputDefinitions : Page, IWizardPage
    {
        /// <summary>
        /// The input numbers as last shown or written, so only a new number asks to set up the probe
        /// or the tool touch off.
        /// </summary>
        private Dictionary<Definition, int> numbers;

        public InputDefinitions(Data data)
        {
            InitializeComponent();
            Resources["InputTypes"] = Enum.GetValues(typeof(InputType));
            Load(data);
        }

        public void Load(Data data)
        {
            ItemsControlDefinitions.ItemsSource = data.Plc.Definitions.All;
            // The definitions do not notify changes, and a drive loaded on the drive type page sets
            // input states, so the rows are rebuilt on every visit.
            ItemsControlDefinitions.Items.Refresh();
            numbers = data.Plc.Definitions.All.ToDictionary(definition => definition, definition => definition.IONumber);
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

        private void TextBoxInput_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            var definition = (Definition)((TextBox)sender).DataContext;
            // Navigator pushes the focused text box to its binding even when it was not edited.
            if (definition.IONumber == numbers[definition])
            {
                return;
            }
            numbers[definition] = definition.IONumber;
            if (!definition.IsSelected)
            {
                return;
            }

            // Navigator.Navigate pushes the focused text box before it saves and changes the page,
            // and GoTo*Page navigates too, so the ask waits until the dispatcher is idle: after any
            // navigation in progress has finished.
            if (definition.Function.Name == "ProbeTripped")
            {
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(MainWindow.mainWindow.GoToProbeSetupPage));
            }
            else if (definition.Function.Name == "ToolTouchOffTriggered")
            {
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(MainWindow.mainWindow.GoToToolTouchOffPage));
            }
        }
    }
}
