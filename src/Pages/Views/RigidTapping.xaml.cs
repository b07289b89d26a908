/*
 * Edits the rigid-tapping part of the spindle setup held in a Data object. Load copies
 * SpindleSetup values into the page's check boxes and text boxes. Save validates the text, writes
 * it back, and packs three of the flags into RigidTappingEnabledBits. Refresh and SetBindings keep
 * the parameter-number labels' visibility in step with MainWindow.mainWindow.ParametersVisible
 * through one ParmVisibility object. The constructor calls InitializeComponent before SetBindings
 * and Load because both use named controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for RigidTapping.xaml
    /// </summary>
    public partial class RigidTapping : Page, IWizardPage
    {
        /// <summary>
        /// The Data object last passed to Load; Save writes back into its SpindleSetup.
        /// </summary>
        Data data;

        /// <summary>
        /// Single source for the Visibility of every parameter-number label: SetBindings binds them
        /// all to its ParameterVisibility, and Refresh updates it.
        /// </summary>
        private ParmVisibility parmVisibility = new ParmVisibility();

        public RigidTapping(Data data)
        {
            InitializeComponent();
            SetBindings();

            Load(data);
        }

        /// <summary>
        /// The M-code boxes are shown with a leading "M", for example a stored 5 shows as "M5";
        /// Save strips a leading "M" before parsing.
        /// </summary>
        public void Load(Data data)
        {
            this.data = data;

            rigidTappingEnableCheckBox.IsChecked = data.SpindleSetup.RigidTappingIsEnabled;
			rigidTappingDoNotWaitForIndexPulseCheckBox.IsChecked = data.SpindleSetup.DoNotWaitForIndexPulse;
			rigidTappingAllowSpindleOverrideCheckBox.IsChecked = data.SpindleSetup.AllowSpindleOverride;
            rigidTappingSpindleEncoderEnabledCheckBox.IsChecked = data.SpindleSetup.IsSpindleEncoderEnabled;
            // Numbers are shown with the default double ToString format, and Save reads them back
            // through Utility.Validation.Number.IsValidNumber.
            rigidTappingMinRigidTappingSpinSpeedTextBox.Text = data.SpindleSetup.MinimumRigidTappingRpm.ToString();
            rigidTappingDurationOfMinSpinSpeedTextBox.Text = data.SpindleSetup.DurationforMinTappingRpm.ToString();
            rigidTappingSpindleDriftTextBox.Text = data.SpindleSetup.SpindleDrift.ToString();
            rigidTappingSpindleAccelTextBox.Text = data.SpindleSetup.SpindleDecelTime.ToString();
            rigidTappingAccelDistTextBox.Text = data.SpindleSetup.RigidTappingAccelDistance.ToString();
			rigidTappingZSyncDistTextBox.Text = data.SpindleSetup.RigidTappingSyncDistance.ToString();
            rigidTappingMFuncBottomOfHole84TextBox.Text = "M" + data.SpindleSetup.MfuncToRunBottomOfG84;
            rigidTappingMFuncBottomOfHole74TextBox.Text = "M" + data.SpindleSetup.MfuncToRunBottomOfG74;
        }

        public bool Save()
        {
            // The enable flag is written before the numeric checks below, so it is kept even when
            // Save returns false.
            if ((bool)rigidTappingEnableCheckBox.IsChecked) data.SpindleSetup.RigidTappingIsEnabled = true; else data.SpindleSetup.RigidTappingIsEnabled = false;
            // TrimStart drops a leading "M", so "M6" and "6" both parse as 6.
            if (!Utility.Validation.Number.IsValidNumber(rigidTappingMinRigidTappingSpinSpeedTextBox.Text, out double minimumRigidTappingRpm) ||
                !Utility.Validation.Number.IsValidNumber(rigidTappingDurationOfMinSpinSpeedTextBox.Text, out double durationforMinTappingRpm) ||
                !Utility.Validation.Number.IsValidNumber(rigidTappingSpindleDriftTextBox.Text, out double spindleDrift) ||
                !Utility.Validation.Number.IsValidNumber(rigidTappingSpindleAccelTextBox.Text, out double spindleDecelTime) ||
                !Utility.Validation.Number.IsValidNumber(rigidTappingAccelDistTextBox.Text, out double rigidTappingAccelDistance) ||
                !Utility.Validation.Number.IsValidNumber(rigidTappingZSyncDistTextBox.Text, out double rigidTappingSyncDistance) ||
                !Utility.Validation.Number.IsValidNumber(rigidTappingMFuncBottomOfHole84TextBox.Text.TrimStart('M'), out double mfuncToRunBottomOfG84) ||
                !Utility.Validation.Number.IsValidNumber(rigidTappingMFuncBottomOfHole74TextBox.Text.TrimStart('M'), out double mfuncToRunBottomOfG74))
            {
                // The checks stop at the first bad box, and returning here leaves every numeric
                // SpindleSetup field and the other two flags unchanged.
                return false;
            }
            data.SpindleSetup.MinimumRigidTappingRpm = minimumRigidTappingRpm;
            data.SpindleSetup.DurationforMinTappingRpm = durationforMinTappingRpm;
            data.SpindleSetup.SpindleDrift = spindleDrift;
            data.SpindleSetup.SpindleDecelTime = spindleDecelTime;
            data.SpindleSetup.RigidTappingAccelDistance = rigidTappingAccelDistance;
            data.SpindleSetup.RigidTappingSyncDistance = rigidTappingSyncDistance;
            data.SpindleSetup.MfuncToRunBottomOfG84 = mfuncToRunBottomOfG84;
            data.SpindleSetup.MfuncToRunBottomOfG74 = mfuncToRunBottomOfG74;
            data.SpindleSetup.DoNotWaitForIndexPulse = (bool)rigidTappingDoNotWaitForIndexPulseCheckBox.IsChecked;
            data.SpindleSetup.AllowSpindleOverride = (bool)rigidTappingAllowSpindleOverrideCheckBox.IsChecked;

            // Cleared first so the sum is rebuilt on every Save instead of adding to the previous
            // value. Each flag adds its own bit: enable 1, no index-pulse wait 2, spindle override
            // 4. For example, enabled with override allowed and waiting for the pulse gives 1 + 4
            // = 5.
            data.SpindleSetup.RigidTappingEnabledBits = 0;
            if (data.SpindleSetup.RigidTappingIsEnabled) data.SpindleSetup.RigidTappingEnabledBits += 1;
            if (data.SpindleSetup.DoNotWaitForIndexPulse) data.SpindleSetup.RigidTappingEnabledBits += 2;
            if (data.SpindleSetup.AllowSpindleOverride) data.SpindleSetup.RigidTappingEnabledBits += 4;

            return true;
        }

        public void Refresh()
        {
            // Re-reads the main window's current setting; the labels bound in SetBindings follow
            // this object's ParameterVisibility.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        private void SetBindings()
        {
            // Seeded before binding so the labels start with the main window's current setting.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            // One Binding instance is applied to every label below, so all of them read the same
            // ParmVisibility object.
            var parameterVisibilityBinding = new System.Windows.Data.Binding("ParameterVisibility")
            {
                Source = parmVisibility
            };

            enableParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
            minRPMParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
            durationParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
            driftParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
            accelDecelTimeParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
            mFunc84ParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
            mfunc74ParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
            accelDistanceParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
            zAxisDistanceParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
            allowSpindleParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
            indexPulseParmValue.SetBinding(VisibilityProperty, parameterVisibilityBinding);
        }

        private void HyperLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link's absolute URI with the system's default handler. Marking the event
            // handled keeps the hosting navigation container from also navigating the page to it.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
