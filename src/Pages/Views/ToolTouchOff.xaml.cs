/*
 * Lets the user set up tool touch-off for the selected machine type, moving values between the
 * ToolTouchOff section of the shared wizard data and the page's controls. The constructor builds
 * the visibility bindings and fills the type list, then hides either the mill or the lathe
 * controls, attaches numeric input checks, and loads the data. Load and Save both branch on the
 * same PLC condition: touch-off may have no input of its own but share the probe's "ProbeTripped"
 * input. In that case the type and input polarity come from the probing settings. Refresh re-reads
 * the main window's parameter-display flag into the three visibility objects the bindings read
 * from.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Wizard.Utility;
using Wizard.Utility.Validation;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for ToolTouchOff.xaml
    /// </summary>
    public partial class ToolTouchOff : Page, IWizardPage
    {
        /// <summary>
        /// Points at the ToolTouchOff section of the object passed to Load, so Save writes back
        /// into that shared data rather than into a copy.
        /// </summary>
        private Data.ToolTouchOffData data;

        /// <summary>
        /// The position of each name is the value stored as ToolTouchOffType, so reordering or
        /// inserting entries changes what saved indices mean; HandleToolTouchOffType tests index 0
        /// (Mechanical) and index 4 (TT-4).
        /// </summary>
        private readonly string[] comboBoxToolTouchOffTypeItems = new string[]
        {
            "Mechanical",
            "Conductive",
            "TT-1",
            "TT-2",
            "TT-4"
        };

        /// <summary>
        /// SetBindings runs before CheckIfLathe, so the bindings are already attached when
        /// CheckIfLathe sets the mill and lathe visibility on the objects they read from. Load runs
        /// last, after the combo box has its items, so that setting SelectedIndex picks an existing
        /// entry.
        /// </summary>
        public ToolTouchOff(Data data)
        {
            InitializeComponent();
            SetBindings();
            LoadComboBoxItems();
            LoadToolTips();
            CheckIfLathe();
            // Keystrokes in the lathe X stylus box are filtered as they are typed, while the fixed
            // X, Y and Z position boxes are only checked when they lose focus; Save parses all of
            // them again in any case.
            TextBoxLatheXStylusSize.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;
            this.XInput.LostFocus += Number.IsTextBoxTextDouble;
            this.YInput.LostFocus += Number.IsTextBoxTextDouble;
            this.ZInput.LostFocus += Number.IsTextBoxTextDouble;
            Load(data);
        }

        /// <summary>
        /// Binding source for the parameter labels shown on every machine type; the mill and lathe
        /// objects below also carry their machine-specific visibility.
        /// </summary>
        private readonly ParmVisibility parmVisibility = new ParmVisibility();
        private readonly ParmVisibility millParmVisibility = new ParmVisibility();
        private readonly ParmVisibility latheParmVisibility = new ParmVisibility();

        #region Methods

        /// <summary>
        /// Mill, router and plasma machines all take the first branch and return early; any other
        /// machine type is treated as a lathe. Each branch hides the other type's labels and
        /// collapses the grid rows that hold its settings.
        /// </summary>
        private void CheckIfLathe()
        {
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma)
            {
                this.Viewboxlathe.Visibility = System.Windows.Visibility.Hidden;
                this.LabelXStylusLathe.Visibility = System.Windows.Visibility.Hidden;
                this.LabelZsize.Visibility = System.Windows.Visibility.Hidden;
                this.LabelToolName.Visibility = System.Windows.Visibility.Hidden;
                this.LabelJog.Visibility = System.Windows.Visibility.Hidden;
                this.LabelGreenDis.Visibility = System.Windows.Visibility.Hidden;
                this.LabelBlueDis.Visibility = System.Windows.Visibility.Hidden;
                this.LabelRedDis.Visibility = System.Windows.Visibility.Hidden;
                this.LabelExample.Visibility = System.Windows.Visibility.Hidden;
                millParmVisibility.MillVisibility = System.Windows.Visibility.Visible;
                latheParmVisibility.LatheVisibility = System.Windows.Visibility.Collapsed;
                GeneralUtils.CollapseGridRow(GridMain, LabelXStylusSize);
                GeneralUtils.CollapseGridRow(GridMain, LabelZStylusSize);
                GeneralUtils.CollapseGridRow(GridMain, LabelTTSafetyClearance);
                return;
            }
            // Lathe branch: the fixed touch-off X/Y/Z position and the return-point option only
            // apply to the mill branch above, so they are collapsed here.
            this.XTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            this.YTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            this.ZTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            this.fixedTTTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            this.XInput.Visibility = System.Windows.Visibility.Collapsed;
            this.YInput.Visibility = System.Windows.Visibility.Collapsed;
            this.ZInput.Visibility = System.Windows.Visibility.Collapsed;            
            this.detectorLocationReturnPointTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            this.detectorLocationReturnPointCheckbox.Visibility = System.Windows.Visibility.Collapsed;

            millParmVisibility.MillVisibility = System.Windows.Visibility.Collapsed;
            latheParmVisibility.LatheVisibility = System.Windows.Visibility.Visible;
            GeneralUtils.CollapseGridRow(GridMain, LabelSubtractToolHeight);
            GeneralUtils.CollapseGridRow(GridMain, LabelToolTouchoffHeight);
            GeneralUtils.CollapseGridRow(GridMain, LabelZReference);
            GeneralUtils.CollapseGridRow(GridMain, LabelReferenceMethod);
        }

        /// <summary>
        /// When "ProbeTripped" is selected and "ToolTouchOffTriggered" is not, a KP3 probe forces
        /// the type to Mechanical and locks the combo box. Any other probe type shows the stored
        /// type, and the polarity checkbox follows the probe's input type rather than the stored
        /// touch-off polarity.
        /// </summary>
        public void Load(Data data)
        {
            this.data = data.ToolTouchOff;
            if (!MainWindow.data.Plc.Definitions.IsSelected("ToolTouchOffTriggered") &&
                MainWindow.data.Plc.Definitions.IsSelected("ProbeTripped"))
            {
                if (data.Probing.ProbeType == ProbeType.KP3)
                {
                    ComboBoxToolTouchOffType.SelectedIndex = 0;
                    ComboBoxToolTouchOffType.IsEnabled = false;
                }
                else
                {
                    ComboBoxToolTouchOffType.SelectedIndex
                        = this.data.ToolTouchOffType;
                }

                CheckBoxInputType.IsChecked = MainWindow.data.Probing.ProbeInputType ==
                                              InputType.NormallyOpen;
            }
            else
            {
                ComboBoxToolTouchOffType.SelectedIndex = this.data.ToolTouchOffType;
                CheckBoxInputType.IsChecked = this.data.ToolTouchOffInputType ==
                                              InputType.NormallyOpen;
            }

            CheckBoxSubToolTouchDev.IsChecked =
                this.data.SubtractTTDeviceHeight;
            CheckBoxToolTouchDevZRef.IsChecked =
                this.data.UseTTDeviceForZRef;
            TextBoxTTSafetyClearance.Text =
                this.data.TTSafetyClearance.ToString();
            TextBoxLatheXStylusSize.Text =
                this.data.XStylusSize.ToString();
            TextBoxLatheZStylusSize.Text =
                this.data.ZStylusSize.ToString();
            TextBoxTouchOffHeight.Text =
                this.data.ToolTouchOffHeight.ToString();
            CheckBoxTTInhibit.IsChecked = this.data.TTInhibit;
            detectorLocationReturnPointCheckbox.IsChecked = this.data.DetectorLocationReturnPoint;
            XInput.Text = this.data.FixedTTXPOS.ToString();
            YInput.Text = this.data.FixedTTYPOS.ToString();
            ZInput.Text = this.data.FixedTTZPOS.ToString();
            CheckBoxReferenceMethod.IsChecked =
                this.data.ToolMeasurementReferenceMethod;
            // The order of these two calls matters: HandleToolTouchOffType runs last, so its
            // enable and check state overrides what HandleToolTouchOffPlcInput and the polarity
            // loaded above just set. For example, a shared probe input with Mechanical selected
            // leaves the checkbox enabled.
            HandleToolTouchOffPlcInput(data);
            HandleToolTouchOffType();
        }

        /// <summary>
        /// Returns false when any of the seven numeric boxes fails to parse. In that case none of
        /// the numeric fields are written, but the type, input polarity and the two checkboxes
        /// above the check have already been stored in data.
        /// </summary>
        public bool Save()
        {
            if (!MainWindow.data.Plc.Definitions.IsSelected("ToolTouchOffTriggered") &&
                MainWindow.data.Plc.Definitions.IsSelected("ProbeTripped"))
            {
                // Mirrors Load: a KP3 probe on the shared input always saves type 0 (Mechanical),
                // and polarity is copied from the probing settings instead of the checkbox.
                if (MainWindow.data.Probing.ProbeType == ProbeType.KP3)
                {
                    data.ToolTouchOffType = 0;
                }
                else
                {
                    data.ToolTouchOffType = ComboBoxToolTouchOffType.SelectedIndex;
                }

                data.ToolTouchOffInputType = MainWindow.data.Probing.ProbeInputType;
            }
            else
            {
                data.ToolTouchOffInputType = CheckBoxInputType.IsChecked == true
                    ? InputType.NormallyOpen
                    : InputType.NormallyClosed;
                data.ToolTouchOffType = ComboBoxToolTouchOffType.SelectedIndex;
            }

            data.SubtractTTDeviceHeight = (bool)CheckBoxSubToolTouchDev.IsChecked;
            data.UseTTDeviceForZRef = (bool)CheckBoxToolTouchDevZRef.IsChecked;
            // The ORs stop at the first box that fails to parse, so all seven values are assigned
            // only when every box holds a valid number. Hidden boxes for the other machine type
            // are parsed too and must still contain valid text.
            if (!Number.IsValidNumber(TextBoxTTSafetyClearance.Text, out double ttSafetyClearance) ||
                !Number.IsValidNumber(TextBoxLatheXStylusSize.Text, out double xStylusSize) ||
                !Number.IsValidNumber(TextBoxLatheZStylusSize.Text, out double zStylusSize) ||
                !Number.IsValidNumber(TextBoxTouchOffHeight.Text, out double toolTouchOffHeight) ||
                !Number.IsValidNumber(XInput.Text, out double fixedTTXPOS) ||
                !Number.IsValidNumber(YInput.Text, out double fixedTTYPOS) ||
                !Number.IsValidNumber(ZInput.Text, out double fixedTTZPOS))
            {
                return false;
            }
            data.TTSafetyClearance = ttSafetyClearance;
            data.XStylusSize = xStylusSize;
            data.ZStylusSize = zStylusSize;
            data.ToolTouchOffHeight = toolTouchOffHeight;
            // Convert.ToBoolean maps a null checkbox state to false, unlike the direct casts used
            // for the other checkboxes.
            data.TTInhibit = Convert.ToBoolean(CheckBoxTTInhibit.IsChecked);
            data.FixedTTXPOS = fixedTTXPOS;
            data.FixedTTYPOS = fixedTTYPOS;
            data.FixedTTZPOS = fixedTTZPOS;
            data.DetectorLocationReturnPoint = (bool)detectorLocationReturnPointCheckbox.IsChecked;
            data.ToolMeasurementReferenceMethod = (bool)CheckBoxReferenceMethod.IsChecked;

            return true;
        }

        /// <summary>
        /// Reapplies the polarity rules only when the drop-down closes, so a choice made without
        /// opening the list does not run them.
        /// </summary>
        private void ComboBoxToolTouchOffType_DropDownClosed(object sender, EventArgs e)
        {
            HandleToolTouchOffType();
        }

        /// <summary>
        /// A dedicated "ToolTouchOffTriggered" input takes priority over "ProbeTripped" for the
        /// displayed input number. With neither selected the box is left empty.
        /// </summary>
        private void HandleToolTouchOffPlcInput(Data data)
        {
            var toolTouchOffTriggered = "ToolTouchOffTriggered";
            var probeTripped = "ProbeTripped";
            if (data.Plc.Definitions.IsSelected(toolTouchOffTriggered))
            {
                TextBoxTouchOffInput.Text = "Input " +
                    data.Plc.Definitions.FindIONumber(toolTouchOffTriggered).ToString();
            }
            else if (data.Plc.Definitions.IsSelected(probeTripped))
            {
                TextBoxTouchOffInput.Text = "Input " +
                    data.Plc.Definitions.FindIONumber(probeTripped).ToString();
            }
            else
            {
                TextBoxTouchOffInput.Text = string.Empty;
            }

            // The inhibit option can only be changed when a "ToolTouchOffDetect" input is defined.
            if (!data.Plc.Definitions.IsSelected("ToolTouchOffDetect"))
            {
                CheckBoxTTInhibit.IsEnabled = false;
            }
            else
            {
                CheckBoxTTInhibit.IsEnabled = true;
            }

            // When the probe input is shared, polarity is taken from the probing settings, so the
            // checkbox is locked here; HandleToolTouchOffType may unlock it afterwards.
            if (!MainWindow.data.Plc.Definitions.IsSelected("ToolTouchOffTriggered") &&
                MainWindow.data.Plc.Definitions.IsSelected("ProbeTripped"))
            {
                CheckBoxInputType.IsEnabled = false;
            }
            else
            {
                CheckBoxInputType.IsEnabled = true;
            }
        }

        /// <summary>
        /// Every type except Mechanical forces normally-open polarity and locks the checkbox. TT-4
        /// then overrides this to normally-closed. For example, Conductive (index 1) ends checked
        /// and disabled, TT-4 (index 4) passes through both blocks and ends unchecked and disabled,
        /// and Mechanical (index 0) is left unlocked with its current value.
        /// </summary>
        private void HandleToolTouchOffType()
        {
            if (ComboBoxToolTouchOffType.SelectedIndex != 0)
            {
                CheckBoxInputType.IsEnabled = false;
                CheckBoxInputType.IsChecked = true;
            }
            else
            {
                CheckBoxInputType.IsEnabled = true;
            }

            if (ComboBoxToolTouchOffType.SelectedIndex == 4)
            {
                CheckBoxInputType.IsEnabled = false;
                CheckBoxInputType.IsChecked = false;
            }
        }

        /// <summary>
        /// Opens the link target through the shell, and marks the event handled so the page's own
        /// navigation host does not also follow the link.
        /// </summary>
        private void LabelProbeSetupHyper_RequestNavigate(object sender,
            System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void LoadComboBoxItems()
        {
            ComboBoxToolTouchOffType.ItemsSource = comboBoxToolTouchOffTypeItems;
        }

        private void LoadToolTips()
        {
            TextBoxTouchOffInput.ToolTip =
                Wizard.Resources.Strings.ToolTips.ToolTouchOff_TouchOffInputTextBoxToolTip;
            CheckBoxInputType.ToolTip =
                Wizard.Resources.Strings.ToolTips.ToolTouchOff_CheckBoxInputTypeToolTip;
            CheckBoxSubToolTouchDev.ToolTip =
                Wizard.Resources.Strings.ToolTips.ToolTouchOff_CheckBoxSubToolTouchDevToolTip;
            TextBoxTouchOffHeight.ToolTip =
                Wizard.Resources.Strings.ToolTips.ToolTouchOff_TextBoxTouchOffHeightToolTip;
            CheckBoxToolTouchDevZRef.ToolTip =
                Wizard.Resources.Strings.ToolTips.ToolTouchOff_CheckBoxToolTouchDevZRefToolTip;
            TextBoxLatheXStylusSize.ToolTip =
                Wizard.Resources.Strings.ToolTips.ToolTouchOff_LatheXStylusSizeTextBoxToolTip;
            TextBoxLatheZStylusSize.ToolTip =
                Wizard.Resources.Strings.ToolTips.ToolTouchOff_LatheZStylusSizeTextBoxToolTip;
            TextBoxTTSafetyClearance.ToolTip =
                Wizard.Resources.Strings.ToolTips.ToolTouchOff_LatheTTSafetyClearanceTextBoxToolTip;
        }

        /// <summary>
        /// Copies the current parameter-display flag into all three visibility objects, which the
        /// bindings created in SetBindings read from.
        /// </summary>
        public void Refresh()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            millParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            latheParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        /// <summary>
        /// Each parameter label's Visibility is bound to one of three sources: the general object
        /// for settings common to all machine types, the mill object, or the lathe object.
        /// </summary>
        private void SetBindings()
        {
            //Bind Parm Values Visibility
            this.parmVisibility.ParameterVisibility =
                MainWindow.mainWindow.ParametersVisible;
            this.millParmVisibility.ParameterVisibility =
                MainWindow.mainWindow.ParametersVisible;
            this.latheParmVisibility.ParameterVisibility =
                MainWindow.mainWindow.ParametersVisible;

            // The path names the property read on the source object set below; mill and lathe
            // bindings use different paths from the general ones.
            var bindingToolTouchOffTypeParmValue = new Binding("ParameterVisibility");
            var bindingInputType = new Binding("ParameterVisibility");
            var bindingSubtractToolHeight = new Binding("ParameterVisibility");
            var bindingToolTouchOffHeight = new Binding("ParameterVisibility");
            var bindingSetZRef = new Binding("ParameterVisibility");
            var bindingTtInhibit = new Binding("ParameterVisibility");
            var bindingDetectorLocationReturnPoint = new Binding("MillParmVisibility");
            var bindingFixedTT = new Binding("MillParmVisibility");
            var bindingReferenceMethod = new Binding("MillParmVisibility");
            var bindingXStylus = new Binding("LatheParmVisibility");
            var bindingZStylus = new Binding("LatheParmVisibility");
            var bindingTtSafetyClearance = new Binding("LatheParmVisibility");


            bindingToolTouchOffTypeParmValue.Source = this.parmVisibility;
            bindingInputType.Source = this.parmVisibility;
            bindingSubtractToolHeight.Source = this.parmVisibility;
            bindingToolTouchOffHeight.Source = this.parmVisibility;
            bindingSetZRef.Source = this.parmVisibility;
            bindingTtInhibit.Source = this.parmVisibility;
            bindingDetectorLocationReturnPoint.Source = this.millParmVisibility;
            bindingFixedTT.Source = this.millParmVisibility;
            bindingReferenceMethod.Source = this.millParmVisibility;
            bindingXStylus.Source = this.latheParmVisibility;
            bindingZStylus.Source = this.latheParmVisibility;
            bindingTtSafetyClearance.Source = this.latheParmVisibility;

            this.toolTouchOffTypeParmValue.SetBinding(UIElement.VisibilityProperty, bindingToolTouchOffTypeParmValue);
            this.inputTypeParmValue.SetBinding(UIElement.VisibilityProperty, bindingInputType);
            this.subtractToolHeightParmValue.SetBinding(UIElement.VisibilityProperty, bindingSubtractToolHeight);
            this.toolTouchOffHeightParmValue.SetBinding(UIElement.VisibilityProperty, bindingToolTouchOffHeight);
            this.setZRefParmValue.SetBinding(UIElement.VisibilityProperty, bindingSetZRef);
            this.ttInhibitParmValue.SetBinding(UIElement.VisibilityProperty, bindingTtInhibit);
            this.detectorLocationReturnPointParmValue.SetBinding(UIElement.VisibilityProperty, bindingDetectorLocationReturnPoint);
            this.fixedTTParmValue.SetBinding(UIElement.VisibilityProperty, bindingFixedTT);
            this.referenceMethodParmValue.SetBinding(UIElement.VisibilityProperty, bindingReferenceMethod);
            this.xStylusParmValue.SetBinding(UIElement.VisibilityProperty, bindingXStylus);
            this.zStylusParmValue.SetBinding(UIElement.VisibilityProperty, bindingZStylus);
            this.ttSafetyClearanceParmValue.SetBinding(UIElement.VisibilityProperty, bindingTtSafetyClearance);
        }

        #endregion Methods
    }
}
