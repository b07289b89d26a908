/*
 * Runs the wizard's main window, which works beside a separately launched CNC control program and
 * talks to it through the static CNCPipe held in skin. The constructor works out the machine
 * flavour from the working directory, launches that program and blocks until a background polling
 * thread reports the pipe connected. It then reads the machine type and builds settings, the PLC
 * manager, Data and the homing manager in dependency order, and trims the navigation panel to fit.
 * Saving goes from the current page to a BackgroundWorker that writes Data, homing, VCP and
 * settings, then to a completion handler that may stop the control program, write the PLC and
 * relaunch it. Static fields let other classes reach the single window and its shared state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Linq;
using CentroidAPI;
using Wizard.Dialogs;
using Wizard.Dialogs.Developer;
using Wizard.Exceptions;
using Wizard.Interfaces;
using Wizard.Pages.Samples;
using Wizard.Pages.Views;
using Wizard.Plc;
using Wizard.Plc.Base;
using Wizard.Utility;
using Wizard.Vcp;
using static Wizard.App;
using static Wizard.Plc.Manager;
using Wizard.Homing;
using Wizard.Resources.Strings;
using Page = System.Windows.Controls.Page;

// ReSharper disable ConstantConditionalAccessQualifier
// ReSharper disable ConditionIsAlwaysTrueOrFalse

namespace Wizard
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Static handles shared across the program. The constructor assigns data, mainWindow and
        /// plc once; rootPath is set by ConfigureWizardVersion.
        /// </summary>
        internal static Data data;
        internal static MainWindow mainWindow;
        internal static Plc.Manager plc;
        internal static string rootPath;
        /// <summary>
        /// ReconnectSkinning overwrites this on the connection thread on every attempt, so code
        /// reading MainWindow.skin gets whichever pipe instance was built last.
        /// </summary>
        internal static CNCPipe skin;
        internal static Settings wizardSettings;
        private string cncSoftwareName; // used for shutdown and reopen after settings are saved
        /// <summary>
        /// Holds the process started at construction; relaunches after a save are not stored here.
        /// </summary>
        private Process cncSofware;
        private Homing.Manager home;
        private Thread skinningConnection;
        /// <summary>
        /// Filled through AddMessageToStartupErrorQueue and shown by Window_Loaded; it is never
        /// cleared.
        /// </summary>
        private List<string> startupErrorMessageQueue;
        /// <summary>
        /// Runs only while InitializeSoftwareSkinning waits for the first connection; each time it
        /// elapses the user is asked whether to keep waiting.
        /// </summary>
        private System.Timers.Timer timeout;
        /// <summary>
        /// A new worker is created for each confirmed save; DoWork reports its progress through
        /// this field.
        /// </summary>
        public BackgroundWorker SavingBackgroundWorker;

        public static bool IsProgrammaticChange;
        /// <summary>
        /// Read by Window_Closed; once any save attempt passes page validation, closing the window
        /// creates the client lock file.
        /// </summary>
        private bool settingsChanged;
        /// <summary>
        /// Toggled by Alt+P in Window_KeyDown, which then refreshes the current page.
        /// </summary>
        public Visibility ParametersVisible { get; set; } = Visibility.Collapsed;

        public MainWindow(StartupOptions startupOptions)
        {
            InitializeComponent();

            // Must run first, because ConfigureWizardVersion and AcornBoardRevisionSetup read
            // IsDevMode and ButtonDevOptions exists only after InitializeComponent.
            ConfigureStartupOptions(startupOptions);

            startupErrorMessageQueue = new List<string>();
            GeneralUtils.FocusWizard();

            // If GeneralUtils reports the wizard process name as already running, this instance
            // calls FocusWizard and exits with code 0 before touching any shared files.
            if(GeneralUtils.IsProcessAlreadyRunning(PageText.WizardProcessName))
            {
                GeneralUtils.FocusWizard();
                Environment.Exit(0);
            }

            //Apply always use US English deciaml separator
            CultureInfo invariantCulture = CultureInfo.CreateSpecificCulture("");
            // CreateSpecificCulture with an empty name returns the invariant culture. Setting both
            // thread cultures makes numbers format and parse with '.' whatever the Windows
            // regional settings are.
            Thread.CurrentThread.CurrentCulture = invariantCulture;
            Thread.CurrentThread.CurrentUICulture = invariantCulture;


            // Make tooltip always show till cursor moves
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject),
                new FrameworkPropertyMetadata(Int32.MaxValue));

            // Assigned before the setup helpers run, because several of them read machine flags
            // through the static mainWindow.
            mainWindow = this;

            ParametersVisible = Visibility.Collapsed;
            // Deletes any client lock left by an earlier session; Window_Closed creates it again
            // only after a save attempt. A failure here rethrows and aborts construction.
            HandleClientLockedFile(false);

            // Must come before InitializeSoftwareSkinning, which needs rootPath and
            // cncSoftwareName to launch the control program.
            ConfigureWizardVersion();
            InitializeSoftwareSkinning(); //Initilize the CNC pipe
            CNCPipe.Sys.MachineTypes MachType;
            // Valid only after InitializeSoftwareSkinning returns, because that call blocks until
            // the pipe answers.
            skin.system.GetMachineType(out MachType);
            // All four flags are cleared, and then at most one is set from MachType. Any other
            // machine type leaves them all false and skips every type-specific branch below.
            IsServo = false;
            IsAcornSix = false;
            IsHickory = false;
            IsAcorn = false;
            HasProLicense = GeneralUtils.HasProLicense();

            if(MachType == CNCPipe.Sys.MachineTypes.Acorn) IsAcorn = true;

            if(MachType == CNCPipe.Sys.MachineTypes.AcornSix)
            {
                IsAcornSix = true;
                // The count of attached expansion boards is stored only for this machine type; for
                // the others it stays at its default of 0.
                skin.system.GetPLCEXP1616NumberofDevices(out int NumberofDevices);
                mainWindow.NumberofPLCEXP1616Attached = NumberofDevices;
            }

            if(MachType == CNCPipe.Sys.MachineTypes.Hickory) IsHickory = true;

            if(MachType == CNCPipe.Sys.MachineTypes.Servo) IsServo = true;

            // Replaces the BoardRev startup option with the revision read from the controller,
            // unless running in developer mode.
            if(IsAcorn)
                AcornBoardRevisionSetup();

            wizardSettings = new Settings();
            wizardSettings.Load();

            // These are set after Load, so they override the stored values. The save worker's
            // wizardSettings.Save later writes them back.
            if(IsServo)
            {
                wizardSettings.CustomPLC = true;
                wizardSettings.CustomVCP = true;
            }

            // Construction order matters: Data takes the PLC manager, the homing manager takes
            // Data, and the navigator's page factory is loaded with Data further down.
            plc = new Plc.Manager();
            NavigatorMain = new Navigator(this);
            data = new Data(plc);
            home = new Homing.Manager(data);

            Vcp.Vcp.Load();

            // Definitions are sorted for every non-servo machine so list pages show them in order.
            if(!IsServo)
                plc.Definitions.All.Sort();

            NavigatorMain.LoadDataForPageFactory(data);
            // The board revision step uses AcornBoardRevNumber as set above and
            // NavigatorMain.UpdatePage, so it has to follow both.
            NavigatorBoardRevisionSetup();
            NavigatorAcornSixSetup();
            NavigatorVersionSetup();
            home.LoadConfiguration();

            // The servo check repeats the CustomPLC override made above for servo machines; either
            // condition greys out the PLC-specific menu entries.
            if(wizardSettings.CustomPLC || IsServo)
            {
                DisablePLCMenus();
            }

            GeneralUtils.FocusWizard();
        }

        /// <summary>
        /// Greys out the drive type and input/output definition entries. It runs at startup for a
        /// custom PLC or a servo machine, and again after the update dialog if the user picks a
        /// custom PLC.
        /// </summary>
        private void DisablePLCMenus()
        {
            LabelDriveType.IsEnabled = false;
            LabelInputDefinitions.IsEnabled = false;
            LabelOutputDefinitions.IsEnabled = false;
        }

        public bool IsMill { get; set; }
        public bool IsPlasma { get; set; }
        public bool IsRouter { get; set; }
        internal bool IsLathe { get; set; }
        internal bool IsAcornSix { get; set; }
        internal bool IsHickory { get; set; }
        internal bool IsServo { get; set; }
        internal bool IsAcorn { get; set; }
        internal bool HasProLicense { get; set; }
        internal int NumberofPLCEXP1616Attached { get; set; }
        public int AcornBoardRevNumber { get; set; }
        public bool IsDevMode { get; set; }
        public bool IsSkinningActive { get; set; }
        public bool UpdateNeeded { get; set; }

        internal static Navigator NavigatorMain { get; set; }
        internal bool SavingFailed { get; set; }

        /// <summary>
        /// fast_or_slow fills format placeholder 0 and axisNum fills placeholder 1. The method is
        /// static, so other classes can call it without an instance.
        /// </summary>
        public static void MaxRateLTFastJogMsg(int axisNum, String fast_or_slow)
        {
            MessageBox.Show(String.Format(Messages.MaxRateisLess, fast_or_slow, axisNum), Messages.MessageboxTitle);
        }


        /// <summary>
        /// Only messages added before Window_Loaded runs are displayed, because the queue is read
        /// only there.
        /// </summary>
        public void AddMessageToStartupErrorQueue(string message)
        {
            startupErrorMessageQueue.Add(message);
        }

        /// <summary>
        /// Navigates only on Yes; any other answer leaves the current page in place.
        /// </summary>
        public void GoToProbeSetupPage()
        {
            if(MessageUtils.ShowInfoMessage(Messages.AskToNavigateProbeSetup, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                NavigatorMain.Navigate(LabelProbeSetup);
            }
        }

        public void GoToToolTouchOffPage()
        {
            if(MessageUtils.ShowInfoMessage(Messages.AskToNavigateToolTouchOff, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                NavigatorMain.Navigate(LabelToolTouchOff);
            }
        }

        /// <summary>
        /// Copies the control program's screen coordinates so the wizard sits exactly over it.
        /// </summary>
        public void MatchPositionToCNCSoftware()
        {
            MainWindow.skin.state.GetScreenPosition(out int mainPosXLeft, out int mainPosYTop);

            Left = mainPosXLeft;
            Top = mainPosYTop;
        }

        /// <summary>
        /// Position is matched first; width and height then come from the same pipe.
        /// </summary>
        public void MatchSizeToCNCSoftware()
        {
            MatchPositionToCNCSoftware();

            MainWindow.skin.state.GetScreenSize(out int mainWidth, out int mainHeight);

            Width = mainWidth;
            Height = mainHeight;
        }

        /// <summary>
        /// Blocks until a new CNCPipe reports itself constructed, retrying every 500 ms. The static
        /// skin is overwritten even by failed attempts, and each failure marks the connection
        /// inactive.
        /// </summary>
        public void ReconnectSkinning()
        {
            for(;;)
            {
                skin = new CNCPipe();

                if(skin.IsConstructed())
                {
                    GeneralUtils.FocusWizard();
                    break;
                }

                IsSkinningActive = false;

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Runs forever on the background thread started by InitializeSoftwareSkinning. Every 500
        /// ms it reads machine parameter 1 to test the link. Success sets IsSkinningActive, which
        /// ends the constructor's wait loop and allows saving. A failure, or a
        /// NullReferenceException from the pipe, triggers a blocking reconnect. Label updates are
        /// posted with InvokeAsync because this thread cannot touch WPF controls.
        /// </summary>
        public void SkinningConnection()
        {
            ReconnectSkinning();

            for(;;)
            {
                try
                {
                    if(MainWindow.skin.parameter.GetMachineParameterValue(1, out double _) ==
                       CNCPipe.ReturnCode.Success)
                    {
                        IsSkinningActive = true;

                        GeneralUtils.HasProLicense();

                        Dispatcher.InvokeAsync((() =>
                        {
                            TextBlockSkinningConnection.Text = PageText.Connected;
                            TextBlockSkinningConnection.Foreground = Brushes.Green;
                        }));
                    }
                    else
                    {
                        IsSkinningActive = false;

                        Dispatcher.InvokeAsync((() =>
                        {
                            TextBlockSkinningConnection.Text = PageText.Disconnected;
                            TextBlockSkinningConnection.Foreground = Brushes.Red;
                        }));

                        // Blocks here until a new pipe constructs; the next poll then confirms the
                        // link and turns the label green again.
                        ReconnectSkinning();
                    }
                }
                catch(NullReferenceException)
                {
                    ReconnectSkinning();
                }

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// base.OnClosed raises the Closed event, so Window_Closed runs before Shutdown ends the
        /// application.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            GeneralUtils.FocusCNC12();
            base.OnClosed(e);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// The else branch covers every machine that is neither six-axis nor Hickory, including
        /// servo and unknown types, and not only the five-axis board.
        /// </summary>
        void NavigatorAcornSixSetup()
        {
            // Acorn 6 and Hickory use the PLC-EXP1616, so we need to make those changes in the MainWindow
            // for Acorn we need to remove PLC-EXP1616 uses or we need to swap it out

            if(mainWindow.IsAcornSix || mainWindow.IsHickory)
            {
                StackPanelNavigation.Children.Remove(NavDB25Connector);
            }
            else // Acorn 5
            {
                // Hides the MPG and expansion rows and shrinks the rectangles to fit.
                // CollaspeClick keeps rows 2 and 4 at zero for these machines when it re-expands
                // the sections.
                LabelHardwiredMPG.Visibility = Visibility.Hidden;
                HardwiredMPGRect.Visibility = Visibility.Hidden;
                ControlPeriphGrid.RowDefinitions[2].Height = new GridLength(0);
                ControlPeriphGrid.RowDefinitions[4].Height = new GridLength(0);
                ControlPeriphVerRect.Height = 38;
                spindleGrid.RowDefinitions[2].Height = new GridLength(0);
                spindleRect.Height = 63;
            }
        }

        /// <summary>
        /// Any exception from the revision query is treated as a lost connection: the user is told,
        /// the launched control process handle is closed and the wizard exits with code 0.
        /// </summary>
        void AcornBoardRevisionSetup()
        {
            try
            {
                if(!IsDevMode)
                {
                    MainWindow.skin.state.GetAcornBoardRevision(out int rev);
                    AcornBoardRevNumber = rev;
                }
            }
            catch(Exception e)
            {
                MessageBox.Show(Messages.CantConnect, Messages.MessageboxTitle);
                new WizardException(Messages.CantReconnect, e);
                cncSofware.Close();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Attach only to Label elements; the as-cast yields null for anything else, and setting
        /// FontWeight would then throw.
        /// </summary>
        void BoldOnHover(object sender, MouseEventArgs e)
        {
            Label header = sender as Label;
            header.FontWeight = FontWeights.Bold;
        }

        /// <summary>
        /// Copies the developer flag and board revision from the command-line options and shows the
        /// developer button only in developer mode.
        /// </summary>
        void ConfigureStartupOptions(StartupOptions startupOptions)
        {
            IsDevMode = startupOptions.IsDevMode;
            AcornBoardRevNumber = startupOptions.BoardRev;
            ButtonDevOptions.Visibility = IsDevMode ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Chooses the machine flavour from the working directory with a case-sensitive substring
        /// test, and "cnct" is checked first. Example: C:\cncm with no cncm.exe anywhere below it
        /// but with cncr.exe becomes router; with neither executable it becomes plasma. A path
        /// containing neither substring leaves every flag false and cncSoftwareName null.
        /// </summary>
        void ConfigureWizardVersion()
        {
            rootPath = Directory.GetCurrentDirectory();

            if(rootPath.Contains("cnct"))
            {
                IsLathe = true;
                IsMill = false;
                IsRouter = false;
                IsPlasma = false;
                cncSoftwareName = PageText.LatheProgramName;

                Title = PageText.LatheTitle;
            }
            else if(rootPath.Contains("cncm"))
            {
                IsLathe = false;
                IsMill = true;
                IsRouter = false;
                IsPlasma = false;
                cncSoftwareName = PageText.MillProgramName;
                Title = PageText.MillTitle;

                // SearchOption.AllDirectories scans every subfolder of rootPath, so the executable
                // counts no matter how deep it sits.
                if(Directory.GetFiles(rootPath, "cncm.exe", SearchOption.AllDirectories).Length == 0)
                {
                    IsLathe = false;
                    IsMill = false;
                    IsRouter = true;
                    IsPlasma = false;
                    cncSoftwareName = PageText.RouterProgramName;

                    Title = PageText.RouterTitle;
                }

                // Runs only when the router fallback was taken above, so mill never drops straight
                // to plasma.
                if(IsRouter && Directory.GetFiles(rootPath, "cncr.exe", SearchOption.AllDirectories).Length == 0)
                {
                    IsLathe = false;
                    IsMill = false;
                    IsRouter = false;
                    IsPlasma = true;
                    cncSoftwareName = PageText.PlasmaProgramName;

                    Title = PageText.PlasmaTitle;
                }
            }

            // Developer mode prefixes the title and turns the save button green so the mode is
            // visible.
            if(IsDevMode)
            {
                Title = Title.Insert(0, PageText.Develop);
                saveButton.Background = Brushes.Green;
                saveButton.BorderBrush = Brushes.DarkGreen;
            }
        }

        void DisplayStartupErrorMessages()
        {
            foreach(var message in startupErrorMessageQueue)
            {
                MessageUtils.ShowErrorMessage(message);
            }
        }

        /// <summary>
        /// true creates an empty lock file and closes its handle at once; false deletes it, and
        /// File.Delete raises no error when the file is absent. Failures are wrapped in a
        /// WizardException and then rethrown to the caller.
        /// </summary>
        void HandleClientLockedFile(bool state)
        {
            try
            {
                if(state)
                    File.Create(Files.ClientLock).Dispose();
                else
                    File.Delete(Files.ClientLock);
            }
            catch(Exception)
            {
                new WizardException(Messages.CantCreateClientLock);
                throw;
            }
        }

        /// <summary>
        /// Passes the URI to the shell, which opens it with the default handler.
        /// </summary>
        void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

        /// <summary>
        /// The polling thread starts before the launch so it retries from the first moment, and the
        /// timeout starts after the launch. The UI thread then sleeps in 250 ms steps until the
        /// thread sets IsSkinningActive. A System.Timers.Timer without a synchronizing object
        /// raises Elapsed on a thread-pool thread, so the timeout prompt can appear while this loop
        /// still waits.
        /// </summary>
        void InitializeSoftwareSkinning()
        {
            timeout = new System.Timers.Timer();
            timeout.Elapsed += OnTimeoutQuit;
            timeout.Interval = Constants.ConnectionTimeoutTime;

            // IsBackground lets the process exit even though this thread loops forever.
            skinningConnection = new Thread(SkinningConnection) { IsBackground = true, Name = PageText.SkinningConnect };
            skinningConnection.Start();

            cncSofware = GeneralUtils.LaunchSoftware(rootPath, cncSoftwareName);

            timeout.Start();

            while(!IsSkinningActive)
            {
                Thread.Sleep(250);
            }

            timeout.Stop();
        }

        /// <summary>
        /// Expands or collapses a navigation section by setting its rows' heights. A grid's Uid
        /// records its state: "SHOW" collapses it, and any other value counts as hidden, so a click
        /// expands. Row 0, the header, is never touched. When re-expanding, rows that the setup
        /// methods zeroed for the current machine stay at zero, and the last row gets a small
        /// spacer height.
        /// </summary>
        void CollaspeClick(object sender, MouseButtonEventArgs e)
        {
            if(((Label) sender).Name == "primarysystemLabel")
            {
                if(primarysystemGrid.Uid == "SHOW")
                {
                    primarysystemGrid.RowDefinitions[1].Height = new GridLength(0);
                    primarysystemGrid.RowDefinitions[2].Height = new GridLength(0);
                    primarysystemGrid.RowDefinitions[3].Height = new GridLength(0);
                    primarysystemGrid.RowDefinitions[4].Height = new GridLength(0);
                    primarysystemGrid.Uid = "HIDE";
                }
                else
                {
                    primarysystemGrid.RowDefinitions[1].Height = new GridLength(25);
                    primarysystemGrid.RowDefinitions[2].Height = new GridLength(25);
                    primarysystemGrid.RowDefinitions[3].Height = new GridLength(25);
                    primarysystemGrid.RowDefinitions[4].Height = new GridLength(10);
                    primarysystemGrid.Uid = "SHOW";
                }
            }
            else if(((Label) sender).Name == "axisLabel")
            {
                if(axisGrid.Uid == "SHOW")
                {
                    axisGrid.RowDefinitions[1].Height = new GridLength(0);
                    axisGrid.RowDefinitions[2].Height = new GridLength(0);
                    axisGrid.RowDefinitions[3].Height = new GridLength(0);
                    axisGrid.RowDefinitions[4].Height = new GridLength(0);
                    axisGrid.RowDefinitions[5].Height = new GridLength(0);
                    axisGrid.RowDefinitions[6].Height = new GridLength(0);
                    axisGrid.Uid = "HIDE";
                }
                else
                {
                    axisGrid.RowDefinitions[1].Height = new GridLength(25);
                    axisGrid.RowDefinitions[2].Height = new GridLength(25);
                    axisGrid.RowDefinitions[3].Height = new GridLength(25);
                    axisGrid.RowDefinitions[4].Height = new GridLength(25);

                    // Lathe keeps row 5 at zero to match NavigatorVersionSetup.
                    if(!IsLathe)
                    {
                        axisGrid.RowDefinitions[5].Height = new GridLength(25);
                    }

                    axisGrid.RowDefinitions[6].Height = new GridLength(10);
                    axisGrid.Uid = "SHOW";
                }
            }
            else if(((Label) sender).Name == "spindleLabel")
            {
                if(spindleGrid.Uid == "SHOW")
                {
                    spindleGrid.RowDefinitions[1].Height = new GridLength(0);
                    spindleGrid.RowDefinitions[2].Height = new GridLength(0);
                    spindleGrid.RowDefinitions[3].Height = new GridLength(0);
                    spindleGrid.RowDefinitions[4].Height = new GridLength(0);
                    spindleGrid.RowDefinitions[5].Height = new GridLength(0);
                    spindleGrid.Uid = "HIDE";
                }
                else
                {
                    spindleGrid.RowDefinitions[1].Height = new GridLength(25);

                    // Plasma restores only rows 1 and 3 (15 high), matching the reduced spindle
                    // layout built in NavigatorVersionSetup.
                    if(mainWindow.IsPlasma)
                    {
                        spindleGrid.RowDefinitions[3].Height = new GridLength(15);
                    }
                    else
                    {
                        // Row 2 exists only for six-axis and Hickory; other machines keep it at
                        // the zero height set by NavigatorAcornSixSetup.
                        if(mainWindow.IsAcornSix || mainWindow.IsHickory)
                        {
                            spindleGrid.RowDefinitions[2].Height = new GridLength(25);
                        }

                        spindleGrid.RowDefinitions[3].Height = new GridLength(25);
                        spindleGrid.RowDefinitions[4].Height = new GridLength(25);
                        spindleGrid.RowDefinitions[5].Height = new GridLength(10);
                    }

                    spindleGrid.Uid = "SHOW";
                }
            }
            else if(((Label) sender).Name == "LabelTouchTitle")
            {
                if(probeGrid.Uid == "SHOW")
                {
                    probeGrid.RowDefinitions[1].Height = new GridLength(0);
                    probeGrid.RowDefinitions[2].Height = new GridLength(0);
                    probeGrid.RowDefinitions[3].Height = new GridLength(0);
                    probeGrid.RowDefinitions[4].Height = new GridLength(0);
                    probeGrid.Uid = "HIDE";
                }
                else
                {
                    probeGrid.RowDefinitions[1].Height = new GridLength(25);
                    probeGrid.RowDefinitions[2].Height = new GridLength(25);

                    // Row 3 holds a plasma-only entry; other modes keep the zero height set by
                    // NavigatorVersionSetup.
                    if(IsPlasma)
                    {
                        probeGrid.RowDefinitions[3].Height = new GridLength(25);
                    }

                    probeGrid.RowDefinitions[4].Height = new GridLength(10);
                    probeGrid.Uid = "SHOW";
                }
            }
            else if(((Label) sender).Name == "controlLabel")
            {
                if(ControlPeriphGrid.Uid == "SHOW")
                {
                    ControlPeriphGrid.RowDefinitions[1].Height = new GridLength(0);
                    ControlPeriphGrid.RowDefinitions[2].Height = new GridLength(0);
                    ControlPeriphGrid.RowDefinitions[3].Height = new GridLength(0);
                    ControlPeriphGrid.RowDefinitions[4].Height = new GridLength(0);
                    ControlPeriphGrid.RowDefinitions[5].Height = new GridLength(0);
                    ControlPeriphGrid.Uid = "HIDE";
                }
                else
                {
                    ControlPeriphGrid.RowDefinitions[1].Height = new GridLength(25);

                    // Mirrors NavigatorAcornSixSetup: rows 2 and 4 are shown only for six-axis and
                    // Hickory machines.
                    if(mainWindow.IsAcornSix || mainWindow.IsHickory)
                    {
                        ControlPeriphGrid.RowDefinitions[2].Height = new GridLength(25);
                        ControlPeriphGrid.RowDefinitions[4].Height = new GridLength(25);
                    }
                    else
                    {
                        ControlPeriphGrid.RowDefinitions[2].Height = new GridLength(0);
                        ControlPeriphGrid.RowDefinitions[4].Height = new GridLength(0);
                    }

                    ControlPeriphGrid.RowDefinitions[3].Height = new GridLength(25);
                    ControlPeriphGrid.RowDefinitions[5].Height = new GridLength(10);
                    ControlPeriphGrid.Uid = "SHOW";
                }
            }
            else if(((Label) sender).Name == "db25Label")
            {
                if(DB25Grid.Uid == "SHOW")
                {
                    DB25Grid.RowDefinitions[1].Height = new GridLength(0);
                    DB25Grid.RowDefinitions[2].Height = new GridLength(0);
                    DB25Grid.Uid = "HIDE";
                }
                else
                {
                    DB25Grid.RowDefinitions[1].Height = new GridLength(25);
                    DB25Grid.RowDefinitions[2].Height = new GridLength(10);
                    DB25Grid.Uid = "SHOW";
                }
            }
            else if(((Label) sender).Name == "atcLabel")
            {
                if(atcGrid.Uid == "SHOW")
                {
                    atcGrid.RowDefinitions[1].Height = new GridLength(0);
                    atcGrid.RowDefinitions[2].Height = new GridLength(0);
                    atcGrid.Uid = "HIDE";
                }
                else
                {
                    atcGrid.RowDefinitions[1].Height = new GridLength(25);
                    atcGrid.RowDefinitions[2].Height = new GridLength(10);
                    atcGrid.Uid = "SHOW";
                }
            }
            else if(((Label) sender).Name == "preferencesLabel")
            {
                if(preferencesGrid.Uid == "SHOW")
                {
                    preferencesGrid.RowDefinitions[1].Height = new GridLength(0);
                    preferencesGrid.RowDefinitions[2].Height = new GridLength(0);
                    preferencesGrid.RowDefinitions[3].Height = new GridLength(0);
                    preferencesGrid.RowDefinitions[4].Height = new GridLength(0);
                    preferencesGrid.RowDefinitions[5].Height = new GridLength(0);
                    preferencesGrid.Uid = "HIDE";
                }
                else
                {
                    preferencesGrid.RowDefinitions[1].Height = new GridLength(25);
                    preferencesGrid.RowDefinitions[2].Height = new GridLength(25);
                    preferencesGrid.RowDefinitions[3].Height = new GridLength(25);
                    preferencesGrid.RowDefinitions[4].Height = new GridLength(25);
                    preferencesGrid.RowDefinitions[5].Height = new GridLength(30);
                    preferencesGrid.Uid = "SHOW";
                }
            }
        }

        /// <summary>
        /// Navigator receives null if the sender is not a Label.
        /// </summary>
        void NavigateClick(object sender, MouseButtonEventArgs e)
        {
            NavigatorMain.Navigate(sender as Label);
        }

        /// <summary>
        /// Plasma hides the spindle, rigid tapping, probe and tool touch-off entries, moves PWM
        /// into row 1, shows the torch and scribe entries and removes the ATC section. Other modes
        /// just collapse the plasma-only probe row. Lathe also loses the rotary row.
        /// </summary>
        void NavigatorVersionSetup()
        {
            // Plasma requires a reorganization of the page structure

            if(IsPlasma)
            {
                LabelSpindleSetup.Visibility = Visibility.Hidden;
                LabelRigidTapping.Visibility = Visibility.Hidden;
                pwmRect.Visibility = Visibility.Hidden;
                rigidRect.Visibility = Visibility.Hidden;
                // Moves PWM into the first visible row so it is not left under the hidden spindle
                // entry.
                LabelPWMSetup.SetValue(Grid.RowProperty, 1);
                spindleGrid.RowDefinitions[2].Height = new GridLength(0);
                spindleGrid.RowDefinitions[3].Height = new GridLength(0);
                spindleGrid.RowDefinitions[4].Height = new GridLength(0);
                spindleRect.Height = 13;

                LabelTorchTouchOff.Visibility = Visibility.Visible;
                LabelTorchPreferences.Visibility = Visibility.Visible;
                LabelScribeSetup.Visibility = Visibility.Visible;
                scribeRect.Visibility = Visibility.Visible;

                LabelProbeSetup.Visibility = Visibility.Hidden;
                LabelToolTouchOff.Visibility = Visibility.Hidden;

                LabelTouchTitle.Content = "Torch Setup";
                // Heights of the side rectangles are set by hand to match the number of visible
                // rows.
                touchdevicesRect.Height = 64;

                StackPanelNavigation.Children.Remove(NavATC);
            }
            else
            {
                probeGrid.RowDefinitions[3].Height = new GridLength(0);
            }

            // lathe does not have Rotary
            if(IsLathe)
            {
                axisGrid.RowDefinitions[5].Height = new GridLength(0);
                axisRect.Height = 76;
            }
        }

        /// <summary>
        /// AcornBoardRevNumber comes from the controller or the BoardRev startup option. Example:
        /// -1 opens the update page, hides Save and collapses the navigation column; 3 or 4 keep
        /// the DB25 entry; any other value, such as 2 or 5, removes it.
        /// </summary>
        void NavigatorBoardRevisionSetup()
        {
            switch(AcornBoardRevNumber)
            {
            case -1:
                FrameMain.Navigate(NavigatorMain.UpdatePage);
                saveButton.Visibility = Visibility.Collapsed;
                Column0.Width = new GridLength(0);
                break;

            case 3:
            case 4:
                break;

            default:
                StackPanelNavigation.Children.Remove(NavDB25Connector);
                break;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. The timer is stopped while the prompt is open. No exits
        /// the process with code 0; Yes or any other result restarts the wait.
        /// </summary>
        void OnTimeoutQuit(object sender, ElapsedEventArgs e)
        {
            timeout.Stop();
            MessageBoxResult msg = MessageUtils.ShowErrorMessage(Messages.WizardHasTimedOut, MessageBoxButton.YesNo);

            switch(msg)
            {
            case MessageBoxResult.Yes:
                timeout.Start();
                break;

            case MessageBoxResult.No:
                Environment.Exit(0);
                break;

            default:
                timeout.Start();
                break;
            }
        }

        /// <summary>
        /// The current page's own save must succeed first. After that, the PLC and encoder/RPM
        /// sensor checks run for non-servo machines. The save runs only when both checks pass and
        /// the link is up. If the link is up but a check failed, this method shows no message.
        /// </summary>
        void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if(!NavigatorMain.SaveCurrentPage())
                return;

            bool EncoderRPMsensorError = false;
            bool PLCError = false;
            // This is set before the PLC and sensor checks, so closing the window creates the client
            // lock even if the save is refused or cancelled.
            settingsChanged = true;

            if(!IsServo)
            {
                EncoderRPMsensorError = data.SpindleSetup.CheckEncoderandRPMSensorareSeleceted();
                PLCError = plc.HasErrors;
            }

            // All three conditions are required; the disconnected case gets its own message below.
            if(!PLCError && IsSkinningActive && !EncoderRPMsensorError)
            {
                if(MessageUtils.ShowQuestionMessage(Messages.AskSave, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Saving saving = new Saving();
                    FrameMain.Navigate(saving);
                    // An empty delegate invoked at Background priority lets every higher-priority
                    // dispatcher job, including rendering, run first, so the Saving page is drawn
                    // before work starts.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));

                    SavingBackgroundWorker = new BackgroundWorker { WorkerReportsProgress = true };

                    // What to do in the background thread
                    SavingBackgroundWorker.DoWork += SavingBackgroundWorker_DoWork;
                    // The worker was created on the UI thread, so ProgressChanged and
                    // RunWorkerCompleted are raised there and may touch the progress bar directly.
                    SavingBackgroundWorker.ProgressChanged += (o, ea) => { saving.progressBar.Value = ea.ProgressPercentage; };
                    SavingBackgroundWorker.RunWorkerCompleted += SavingBackgroundWork_RunWorkerCompleted;

                    SavingBackgroundWorker.RunWorkerAsync();
                }
            }
            else if(!IsSkinningActive)
            {
                MessageUtils.ShowErrorMessage(Messages.SaveSkinningDisconnected);
            }

            GeneralUtils.FocusWizard();
        }

        /// <summary>
        /// Runs on a worker thread. A NullReferenceException during the main data write sets
        /// SavingFailed but does not stop the rest: homing (non-servo), VCP (unless custom) and
        /// settings are still saved, with progress jumping to 94, 97 and 100.
        /// </summary>
        void SavingBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This is for the progress bar because it took some time. All other
            // functionality is unaffected
            try // Fail on null
            {
                data.SaveToCncSoftware(plc.Configuration);
            }
            catch(NullReferenceException f)
            {
                // This happens if there is a problem with CNC's Wizard Skinning and no plc config data can be returned.
                // The completion handler reports the failure.
                mainWindow.SavingFailed = true;
                new WizardException(Messages.FailedtoSave, f);
            }

            if(!IsServo)
                home.SaveConfiguration(data.AxisHoming.HomingFileType);

            SavingBackgroundWorker.ReportProgress(94);
            if(!data.VCPConfig.CustomVCP)
            {
                Vcp.Vcp.Save();
            }

            SavingBackgroundWorker.ReportProgress(97);
            wizardSettings.Save();

            SavingBackgroundWorker.ReportProgress(100);
        }

        /// <summary>
        /// If the PLC config changed or a forced write is pending, and the PLC is not custom, the
        /// control program is closed, the PLC written, the user asked to restart and the wizard
        /// shut down; SavingFailed is not reported in that path. Otherwise a failed save is
        /// reported and the flag reset. A six-axis machine always goes through exit, PLC write and
        /// restart. Any other machine gets a completion message.
        /// </summary>
        void SavingBackgroundWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if(plc.Configuration != null && (plc.Configuration.HasChanged() || wizardSettings.ForcePlcWrite) && !wizardSettings.CustomPLC)
            {
                MessageUtils.ShowWarningMessage(Messages.ShutdownWarning, MessageBoxButton.OK);

                MainWindow.skin.system.ExitSoftware();
                plc.Save();

                // Non-six-axis machines get an OK/Cancel power-cycle prompt, and six-axis machines
                // get their restart dialog. In both cases, relaunch waits for the old process to
                // close first.
                if(!IsAcornSix)
                {
                    if(MessageUtils.ShowInfoMessage(Messages.AskForPowerCycle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        GeneralUtils.WaitForSoftwareToClose(cncSoftwareName);
                        GeneralUtils.LaunchSoftware(rootPath, cncSoftwareName);
                    }
                }
                else
                {
                    var restartDialog = new AcornSixRestartDialog();
                    restartDialog.SetStartingPosition(700, 300);
                    restartDialog.ShowDialog();

                    if(restartDialog.Result)
                    {
                        GeneralUtils.WaitForSoftwareToClose(cncSoftwareName);
                        GeneralUtils.LaunchSoftware(rootPath, cncSoftwareName);
                    }
                }

                // Cleared after a successful write path so the forced write happens only once.
                if(wizardSettings.ForcePlcWrite) // stays false if not needed
                {
                    wizardSettings.ForcePlcWrite = false;
                    wizardSettings.Save();
                }

                Application.Current.Shutdown();
                return;
            }

            if(mainWindow.SavingFailed)
            {
                MessageUtils.ShowErrorMessage(Messages.SaveFailed);
                mainWindow.SavingFailed = false;
            }
            else if(IsAcornSix)
            {
                // Six-axis machines always have the control program closed and the PLC written
                // after a successful save, even when the configuration is unchanged.
                MessageUtils.ShowWarningMessage(Messages.ShutdownWarning, MessageBoxButton.OK);

                MainWindow.skin.system.ExitSoftware();
                plc.Save();

                var restartDialog = new AcornSixRestartDialog();
                restartDialog.SetStartingPosition(700, 300);
                restartDialog.ShowDialog();

                if(restartDialog.Result)
                {
                    GeneralUtils.WaitForSoftwareToClose(cncSoftwareName);
                    GeneralUtils.LaunchSoftware(rootPath, cncSoftwareName);
                }

                Application.Current.Shutdown();
            }
            else
            {
                MessageUtils.ShowInfoMessage(Messages.SaveComplete, MessageBoxButton.OK);
            }

            // Returns the frame to the welcome page, replacing the Saving page.
            Welcome welcomePage = new Welcome();
            FrameMain.Navigate(welcomePage);
        }

        void UnboldAfterHover(object sender, MouseEventArgs e)
        {
            Label header = sender as Label;
            header.FontWeight = FontWeights.Normal;
        }

        /// <summary>
        /// Section headers go back to SemiBold instead of Normal so they stay visually heavier than
        /// entries.
        /// </summary>
        void HeaderUnboldAfterHover(object sender, MouseEventArgs e)
        {
            Label header = sender as Label;
            header.FontWeight = FontWeights.SemiBold;
        }

        /// <summary>
        /// The lock file is created only after a save attempt has passed page validation.
        /// </summary>
        void Window_Closed(object sender, EventArgs e)
        {
            if(settingsChanged)
                HandleClientLockedFile(true);
        }

        /// <summary>
        /// Modifiers are compared for exact equality, so Ctrl+Shift+P matches neither case. Return
        /// moves focus to the next control the way Tab does, and marking the event handled stops
        /// the key from reaching the focused control.
        /// </summary>
        void Window_KeyDown(object sender, KeyEventArgs e)
        {
            UIElement keyEventArgsSource = e.OriginalSource as UIElement;
            Key k = e.RealKey();

            switch(k)
            {
            case Key.Return:
                keyEventArgsSource.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
                break;

            case Key.P when Keyboard.Modifiers == ModifierKeys.Control:
                PrintFunction();
                e.Handled = true;
                break;

            case Key.P when Keyboard.Modifiers == ModifierKeys.Alt:
                // Alt+P flips the parameter display, and the refresh makes the current page pick
                // up the new value.
                if(ParametersVisible == Visibility.Collapsed)
                    ParametersVisible = Visibility.Visible;
                else
                    ParametersVisible = Visibility.Collapsed;
                NavigatorMain.RefreshCurrentPage();
                e.Handled = true;
                break;
			}
        }

        /// <summary>
        /// ShowDialog returns a nullable bool, and comparing it with true treats Cancel or a closed
        /// dialog as no print.
        /// </summary>
        void PrintFunction()
        {
            PrintDialog printDialog = new PrintDialog();
            if(printDialog.ShowDialog() == true)
            {
                Printer document = new Printer(data);
                IDocumentPaginatorSource flowDocument = document.GetFlowDocument();
                printDialog.PrintDocument(flowDocument.DocumentPaginator, "Wizard Pages");
            }
        }

        /// <summary>
        /// Settings are applied and queued startup errors shown first. When an update is needed and
        /// the PLC is not custom, a modal dialog centred on this window offers an update, a custom
        /// choice, or neither. Its two results are checked separately.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            wizardSettings.Apply(this);
            DisplayStartupErrorMessages();

            if(UpdateNeeded && !wizardSettings.CustomPLC)
            {
                PlcConfigUpdate d = new PlcConfigUpdate { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                d.ShowDialog();

                if(d.IsUpdating)
                {
                    bool result = data.Plc.Configuration.DoUpdate(data);
                    if(result)
                        MessageUtils.ShowInfoMessage(Messages.UpdateSuccess, MessageBoxButton.OK);
                    else
                        MessageUtils.ShowErrorMessage(Messages.PLCUpdateFailed);
                }
                if(d.IsCustom)
                {
                    data.Probing.ProbeProtection = true;
                    Date min = Date.Parse("2-11-2020");
                    Date noDate = Date.Parse("1-01-0001");
                    // Choosing custom always enables probe protection and greys out the PLC menus.
                    // CustomPLC is set and VCP reloaded only if the old configuration date is
                    // before the parsed minimum, or if the new date equals the parsed empty date.
                    if(data.Plc.Configuration.date_old < min || data.Plc.Configuration.date_new == noDate)
                    {
                        wizardSettings.CustomPLC = true;
                        Vcp.Vcp.Load();
                    }
                    DisablePLCMenus();
                }
            }

            GeneralUtils.FocusWizard();
        }

        private void ButtonDevOptions_Click(object sender, RoutedEventArgs e)
        {
            Options.Launch();
        }

        /// <summary>
        /// Expects each navigation child to be a Border wrapping a Grid and searches only the
        /// Grid's direct Label children, returning the first name match. A child that is not a
        /// Border, or a Border whose child is not a Grid, throws inside the try, and the search
        /// returns null without checking later children.
        /// </summary>
        public Label GetLabelByName(string name)
        {
            for(int i = 0; i < this.StackPanelNavigation.Children.Count; i++)
            {
                try
                {
                    Grid grid = ((Border)StackPanelNavigation.Children[i]).Child as Grid;

                    for(int n = 0; n < grid.Children.Count; n++) //further nested 
                    {
                        if(grid.Children[n] is Label label && label.Name == name)
                        {
                            return label;
                        }
                    }
                }
                catch
                {
                    return null;
                }

            }

            return null;
        }
    }
}
