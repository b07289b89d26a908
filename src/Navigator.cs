using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using Wizard.Pages;
using Wizard.Pages.Samples;
using Wizard.Pages.Views;

namespace Wizard
{
    /// <summary>
    /// Shows the page behind each navigation label in the window's frame. Labels with no page in
    /// this program do nothing; their data still loads and saves through Data.
    /// </summary>
    public class Navigator
    {
        private readonly MainWindow window;
        private readonly Dictionary<Label, Func<Page>> factory = new Dictionary<Label, Func<Page>>();
        private readonly Dictionary<Label, Page> pages = new Dictionary<Label, Page>();
        private Data data;

        public Navigator(MainWindow window)
        {
            this.window = window;
        }

        /// <summary>
        /// Shown alone when the board's firmware is too old to be configured.
        /// </summary>
        public Page UpdatePage { get; } = new FirmwareUpdate();

        /// <summary>
        /// The page shown in the frame, or null while Welcome, Saving or the update page is shown.
        /// </summary>
        private IWizardPage CurrentPage => window.FrameMain.Content as IWizardPage;

        /// <summary>
        /// A page is built on its first visit and kept, so pages that need PLC data are never
        /// built on machines that do not show them.
        /// </summary>
        public void LoadDataForPageFactory(Data data)
        {
            this.data = data;
            factory[window.LabelRigidTapping] = () => new RigidTapping(data);
            factory[window.LabelRotary] = () => new Rotary(data);
            factory[window.LabelToolTouchOff] = () => new ToolTouchOff(data);
            factory[window.LabelTorchPreferences] = () => new TorchPreferences(data);
            factory[window.LabelDriveType] = () => new DriveTypePage(data);
            factory[window.LabelAxisConfig] = () => new AxisConfig(data);
            factory[window.LabelInputDefinitions] = () => new InputDefinitions(data);
            factory[window.LabelAdvAxisConfig] = () => new AdvAxisConfig(data);
            factory[window.LabelAxisHoming] = () => new AxisHoming(data);
            factory[window.LabelAxesPairing] = () => new AxesPairing(data);
            factory[window.LabelSpindleSetup] = () => new SpindleSetup(data);
            factory[window.LabelSecondSpindleSetup] = () => new SecondSpindleSetup(data);
            factory[window.LabelPWMSetup] = () => new PWMSetup(data);
            factory[window.LabelProbeSetup] = () => new ProbeSetup(data);
            factory[window.LabelTorchTouchOff] = () => new TorchTouchOff(data);
            factory[window.LabelScribeSetup] = () => new ScribeSetup(data);
            factory[window.LabelATCSetup] = () => new ATCSetup(data);
            factory[window.LabelControlPeriph] = () => new ControlPeriph(data);
            factory[window.LabelHardwiredMPG] = () => new HardwiredMPG(data);
            factory[window.LabelMPG] = () => new MPG(data);
            factory[window.LabelScaleInput] = () => new ScaleInput(data);
            factory[window.LabelDB25SigMap] = () => new DB25SigMap(data);
            factory[window.LabelCNCControlPreferences] = () => new CNCControlPreferences(data);
            factory[window.LabelVCPConfig] = () => new VCPConfig(data);
            factory[window.LabelWizardPreferences] = () => new WizardPreferences(data);
            factory[window.LabelAuxKeys] = () => new AuxKeys(data);
            factory[window.LabelLubePump] = () => new LubePump(data);
            window.FrameMain.Navigate(new Welcome());
        }

        /// <summary>
        /// Leaves the current page only when it accepts its values. A click on a label does not move
        /// the focus, so the focused text box's pending edit is pushed to its binding first.
        /// </summary>
        public void Navigate(Label label)
        {
            if (!factory.TryGetValue(label, out var create))
                return;

            (Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            if (CurrentPage != null && !CurrentPage.Save())
                return;

            if (!pages.TryGetValue(label, out var page))
                pages[label] = page = create();

            var wizardPage = (IWizardPage)page;
            wizardPage.Load(data);
            wizardPage.Refresh();
            window.FrameMain.Navigate(page);
        }

        public bool SaveCurrentPage()
        {
            return CurrentPage?.Save() ?? true;
        }

        public void RefreshCurrentPage()
        {
            CurrentPage?.Refresh();
        }
    }
}
