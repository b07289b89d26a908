/*
 * Edits which rotary axis, if any, lies parallel to the X or Y axis, where its centre of rotation
 * sits, and the rotary jog and feedrate options, all kept in a Data object. Load scans Data.Axes
 * for rotary axes to fill a selector whose first entry is always "None". Save maps the selection
 * back onto each axis's ParallelToX and ParallelToY flags, then validates and stores the
 * Data.Rotary numbers. Two SelectionChanged handlers show or hide the parallel-direction selector
 * and the centre fields for the chosen direction. Three ParmVisibility objects drive
 * parameter-label visibility: one shared, and one each for the X- and Y-parallel centre fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

using Wizard.Utility;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for Rotary.xaml
    /// </summary>
    public partial class Rotary : Page, IWizardPage
    {
        /// <summary>
        /// Set by Load; Save writes into this object's Axes and Rotary.
        /// </summary>
        Data data;

        /// <summary>
        /// Entry order matters: Load and Save treat index 0 as none, 1 as parallel to X and 2 as
        /// parallel to Y.
        /// </summary>
        string[] axisParallelWithSelection = new [] { "None", "X", "Y" };

        private readonly ParmVisibility parmVisibility = new ParmVisibility();
        /// <summary>
        /// The X- and Y-parallel centre labels bind to MillParmVisibility on these two objects.
        /// AxisParallelWithComboBox_SelectionChanged can then hide one direction's labels through
        /// MillVisibility without touching the shared object.
        /// </summary>
        private readonly ParmVisibility parallelToXParmVisibility = new ParmVisibility();
        private readonly ParmVisibility parallelToYParmVisibility = new ParmVisibility();

        public Rotary(Data data)
        {
            InitializeComponent();
            SetBindings();

            Load(data);

            // These numeric boxes are checked by IsTextBoxTextDouble whenever they lose focus, and
            // Save checks them again before storing.
            this.rotaryAxisJogIncrementTextBox.LostFocus += Utility.Validation.Number.IsTextBoxTextDouble;
            this.XCenterYTextBox.LostFocus += Utility.Validation.Number.IsTextBoxTextDouble;
            this.XCenterZTextBox.LostFocus += Utility.Validation.Number.IsTextBoxTextDouble;
            this.YCenterXTextBox.LostFocus += Utility.Validation.Number.IsTextBoxTextDouble;
            this.YCenterZTextBox.LostFocus += Utility.Validation.Number.IsTextBoxTextDouble;
        }

        public void Load(Data data)
        {
            this.data = data;

            // Index 0 is always "None", so real axes start at position 1 and line up with the
            // selector's SelectedIndex.
            List<string> axes = new List<string>() { "None" };
            int hasRotaryAtIndex = 0;
            int parallelAxisSelection = 0;
            DRODisplayTypeCheckBox.IsChecked = false;

            for (int i = 0; i < data.Axes.Count; i++)
            {
                // Axes labelled 'N' are skipped because Save identifies the choice by its first
                // character, and 'N' is what "None" yields.
                if (data.Axes[i].Label != 'N' && data.Axes[i].LinearOrRotary == AxisMotionType.Rotary)
                {
                    axes.Add(data.Axes[i].Label.ToString());

                    // If several rotary axes are flagged parallel, the last one found sets the
                    // initial selection.
                    if (data.Axes[i].ParallelToX || data.Axes[i].ParallelToY)
                    {
                        hasRotaryAtIndex = axes.Count - 1;
                        parallelAxisSelection = data.Axes[i].ParallelToX ? 1 : 2;
                    }

                    // The shortest-path DRO box is ticked if any rotary axis already uses
                    // Shortest, and Save then applies that one box to every rotary axis.
                    if (data.Axes[i].RotaryDRODisplay == RotaryDRODisplayType.Shortest && data.Axes[i].LinearOrRotary == AxisMotionType.Rotary)
                    {
                        DRODisplayTypeCheckBox.IsChecked = true;
                    }
                }
            }

            // With at most one rotary axis there is nothing to choose, so a fixed label replaces
            // the combo box. Example: X, Y, Z linear and A rotary give ["None", "A"]; the label
            // shows "A" and index 1 is selected even if A is not flagged parallel. With no rotary
            // axis the list is ["None"] and the label reads "None Available".
            if (axes.Count <= 2)
            {
                axisSelectionComboBox.Visibility = Visibility.Collapsed;
                axisSelectionAxisLabel.Visibility = Visibility.Visible;
                axisSelectionLabel.Text = "Rotary Axis";
                axisSelectionAxisLabel.Text = axes.Count == 2 ? axes[1] : "None Available";
                hasRotaryAtIndex = axes.Count == 2 ? 1 : 0;
            }
            else
            {
                // With two or more rotary axes, for example A and B with B parallel to Y, the list
                // is ["None", "A", "B"] and the box opens at index 2 with "Y" chosen.
                axisSelectionComboBox.Visibility = Visibility.Visible;
                axisSelectionAxisLabel.Visibility = Visibility.Collapsed;
                axisSelectionLabel.Text = "Choose Rotary Axis";
            }

            // Items are assigned before SelectedIndex, since an index can only select an item that
            // is already in the list.
            axisSelectionComboBox.ItemsSource = axes;
            axisParallelWithComboBox.ItemsSource = axisParallelWithSelection;

            axisSelectionComboBox.SelectedIndex = hasRotaryAtIndex;
            axisParallelWithComboBox.SelectedIndex = parallelAxisSelection;
            rotaryAxisJogIncrementTextBox.Text = data.Rotary.RotaryJogIncrement.ToString();
            // For ParallelToXCenter, the Point's X holds the Y coordinate and its Y holds Z. For
            // ParallelToYCenter, X holds X and Y holds Z.
            XCenterYTextBox.Text = data.Rotary.ParallelToXCenter.X.ToString();
            XCenterZTextBox.Text = data.Rotary.ParallelToXCenter.Y.ToString();
            YCenterXTextBox.Text = data.Rotary.ParallelToYCenter.X.ToString();
            YCenterZTextBox.Text = data.Rotary.ParallelToYCenter.Y.ToString();
            rotarySlavedCheckBox.IsChecked = data.Rotary.SlaveRotaryAxisFeedrate;
            rotaryWontFeedrateCheckBox.IsChecked = data.Rotary.PreventRotaryModalFeedrate;
        }

        public bool Save()
        {
            // The first character of the chosen entry is the axis label, so "None" becomes 'N',
            // which no listed axis carries.
            char rot = axisSelectionComboBox.SelectedItem.ToString()[0];

            for (int i = 0; i < data.Axes.Count; i++)
            {
                // Every axis's parallel flags are cleared first, so after Save only the selected
                // axis can be parallel, and to X or Y but not both.
                data.Axes[i].ParallelToX = false;
                data.Axes[i].ParallelToY = false;

                if (rot != 'N' && rot == data.Axes[i].Label)
                {
                    // Index 0 sets neither flag, so the selected axis is left not parallel to
                    // anything.
                    switch (axisParallelWithComboBox.SelectedIndex)
                    {
                        case 1:
                            data.Axes[i].ParallelToX = true;
                            break;
                        case 2:
                            data.Axes[i].ParallelToY = true;
                            break;
                    }
                }
                // These axis changes are made before the numeric checks below, so they are kept
                // even when Save returns false.
                if (data.Axes[i].Label != 'N' && data.Axes[i].LinearOrRotary == AxisMotionType.Rotary)
                {
                    data.Axes[i].RotaryDRODisplay = DRODisplayTypeCheckBox.IsChecked == true ? RotaryDRODisplayType.Shortest : RotaryDRODisplayType.Standard;
                }
            }

            if (!Utility.Validation.Number.IsValidNumber(rotaryAxisJogIncrementTextBox.Text, out double rotaryJogIncrement) ||
                !Utility.Validation.Number.IsValidNumber(XCenterYTextBox.Text, out double xCenterY) ||
                !Utility.Validation.Number.IsValidNumber(XCenterZTextBox.Text, out double xCenterZ) ||
                !Utility.Validation.Number.IsValidNumber(YCenterXTextBox.Text, out double yCenterX) ||
                !Utility.Validation.Number.IsValidNumber(YCenterZTextBox.Text, out double yCenterZ))
            {
                // Returning here leaves every Data.Rotary value unchanged.
                return false;
            }
            data.Rotary.RotaryJogIncrement = rotaryJogIncrement;
            // Packed in the same layout Load unpacks: Y then Z for the X-parallel centre, X then Z
            // for the Y-parallel centre.
            data.Rotary.ParallelToXCenter = new Point(xCenterY, xCenterZ);
            data.Rotary.ParallelToYCenter = new Point(yCenterX, yCenterZ);
            data.Rotary.SlaveRotaryAxisFeedrate = (bool)rotarySlavedCheckBox.IsChecked;
            data.Rotary.PreventRotaryModalFeedrate = (bool)rotaryWontFeedrateCheckBox.IsChecked;

            return true;
        }

        public void Refresh()
        {
            // All three objects follow the main window's setting, and the X and Y ones also keep
            // the MillVisibility set by the parallel-direction handler.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            parallelToXParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            parallelToYParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        private void SetBindings()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            parallelToXParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            parallelToYParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            // The centre labels bind to MillParmVisibility instead of ParameterVisibility, on
            // objects separate from the shared one.
            Binding parameterVisibilityBinding = new Binding("ParameterVisibility");
            Binding parallelToXParameterVisibilityBinding = new Binding("MillParmVisibility");
            Binding parallelToYParameterVisibilityBinding = new Binding("MillParmVisibility");

            parameterVisibilityBinding.Source = parmVisibility;
            parallelToXParameterVisibilityBinding.Source = parallelToXParmVisibility;
            parallelToYParameterVisibilityBinding.Source = parallelToYParmVisibility;

            rotaryAxisJogIncrementParmValue.SetBinding(TextBlock.VisibilityProperty, parameterVisibilityBinding);
            rotarySlavedParmValue.SetBinding(TextBlock.VisibilityProperty, parameterVisibilityBinding);
            rotaryWontFeedrateParmValue.SetBinding(TextBlock.VisibilityProperty, parameterVisibilityBinding);
            XCenterYParmValue.SetBinding(TextBlock.VisibilityProperty, parallelToXParameterVisibilityBinding);
            XCenterZParmValue.SetBinding(TextBlock.VisibilityProperty, parallelToXParameterVisibilityBinding);
            YCenterXParmValue.SetBinding(TextBlock.VisibilityProperty, parallelToYParameterVisibilityBinding);
            YCenterZParmValue.SetBinding(TextBlock.VisibilityProperty, parallelToYParameterVisibilityBinding);
        }

        private void AxisSelectionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing "None" resets the parallel direction to index 0 and hides its selector, so
            // no earlier direction stays selected behind the hidden box.
            if (axisSelectionComboBox.SelectedIndex == 0)
            {
                axisParallelWithComboBox.SelectedIndex = 0;
                axisParallelWithComboBox.Visibility = Visibility.Collapsed;
                axisParallelWithLabel.Visibility = Visibility.Collapsed;
            }
            else
            {
                axisParallelWithComboBox.Visibility = Visibility.Visible;
                axisParallelWithLabel.Visibility = Visibility.Visible;
            }
        }

        private void AxisParallelWithComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows the centre fields and their parameter labels for the chosen direction and
            // hides the other direction's. The default case also covers index -1, when nothing is
            // selected.
            switch (axisParallelWithComboBox.SelectedIndex)
            {
                case 1:    // X axis
                    parallelToXParmVisibility.MillVisibility = System.Windows.Visibility.Visible;
                    XCenterYLabel.Visibility = Visibility.Visible;
                    XCenterYTextBox.Visibility = Visibility.Visible;
                    XCenterZLabel.Visibility = Visibility.Visible;
                    XCenterZTextBox.Visibility = Visibility.Visible;
                    parallelToYParmVisibility.MillVisibility = System.Windows.Visibility.Collapsed;
                    YCenterXLabel.Visibility = Visibility.Collapsed;
                    YCenterXTextBox.Visibility = Visibility.Collapsed;
                    YCenterZLabel.Visibility = Visibility.Collapsed;
                    YCenterZTextBox.Visibility = Visibility.Collapsed;
                    break;
                case 2:     // Y axis
                    parallelToYParmVisibility.MillVisibility = System.Windows.Visibility.Visible;
                    YCenterXLabel.Visibility = Visibility.Visible;
                    YCenterXTextBox.Visibility = Visibility.Visible;
                    YCenterZLabel.Visibility = Visibility.Visible;
                    YCenterZTextBox.Visibility = Visibility.Visible;
                    parallelToXParmVisibility.MillVisibility = System.Windows.Visibility.Collapsed;
                    XCenterYLabel.Visibility = Visibility.Collapsed;
                    XCenterYTextBox.Visibility = Visibility.Collapsed;
                    XCenterZLabel.Visibility = Visibility.Collapsed;
                    XCenterZTextBox.Visibility = Visibility.Collapsed;
                    break;
                default:     // None axis
                    parallelToXParmVisibility.MillVisibility = System.Windows.Visibility.Collapsed;
                    parallelToYParmVisibility.MillVisibility = System.Windows.Visibility.Collapsed;
                    XCenterYLabel.Visibility = Visibility.Collapsed;
                    XCenterYTextBox.Visibility = Visibility.Collapsed;
                    XCenterZLabel.Visibility = Visibility.Collapsed;
                    XCenterZTextBox.Visibility = Visibility.Collapsed;
                    YCenterXLabel.Visibility = Visibility.Collapsed;
                    YCenterXTextBox.Visibility = Visibility.Collapsed;
                    YCenterZLabel.Visibility = Visibility.Collapsed;
                    YCenterZTextBox.Visibility = Visibility.Collapsed;
                    break;
            }
        }
    }
}
