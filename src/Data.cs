/*
 * Holds the wizard's in-memory copy of a machine configuration and moves it between the
 * controller's parameters and a few files on disk. The constructor builds the axis list, the
 * rack-mount bins and one page-data object per settings page, then LoadFromCncSoftware fills them.
 * SaveToCncSoftware writes the pages back in DataCollection order, then axis limits, tool-changer
 * XML and macro files, limit-override words and input inversions. Several pages read each other's
 * in-memory values or write the same parameters, so their order in DataCollection matters.
 * HomeLimitTable is the shared table of home and limit inputs that UpdateHomeLimitTable rebuilds
 * and SaveAxisData, SetupLimitOverride and GetHomeInput read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Wizard.Dialogs;
using Wizard.DriveType;
using Wizard.Interfaces;
using Wizard.Plc;
using Wizard.Plc.Configuration;
using Wizard.Plc.Function;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard
{
    /// <summary>
    /// Owner of every page object. Nested page classes such as RotaryData, AuxKeysData and
    /// WirelessMpgData reach their sibling pages through MainWindow.data instead of through a
    /// reference to this object, so their Save calls assume MainWindow.data is set and has loaded.
    /// AxisHomingData, ATCSetupData and DriveTypeData are the only page classes given this instance
    /// directly.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Both XML file names are relative paths, so they are read and written in the process's
        /// current working directory. The macro files, by contrast, go to fixed absolute folders in
        /// the Save methods.
        /// </summary>
        private const string RTCRackMountBinXML = "RackMountBin.xml";
        private const string FixedCarouselSettings = "FixedCarouselSettings.xml";

        /// <summary>
        /// One row per axis, indexed by AxisNumber - 1, with four columns. SaveAxisData sends
        /// column 0 as the positive limit, column 1 as the negative limit, column 2 as the positive
        /// home limit and column 3 as the negative home limit; 0 means no input.
        /// UpdateHomeLimitTable rebuilds it from the selected PLC definitions, and the all-axis
        /// limit helpers may store 71000 instead of an IO number.
        /// </summary>
        public int[,] HomeLimitTable;

        /// <summary>
        /// The order of these steps matters. Plc is stored first because DriveTypeData's
        /// constructor, run inside InitializePageDataCollection, calls its own Load, which reads
        /// data.Plc.Configuration. Axes and bins are created before the page objects, and
        /// LoadFromCncSoftware runs last so every page object exists before its Load is called.
        /// </summary>
        public Data(Plc.Manager plc)
        {
            Plc = plc;
            HomeLimitTable = new int[Constants.NumAxes, 4];
            InitializeAxes();
            InitializeRackMountBin();
            InitializePageDataCollection();
            ClearHomeLimitTable();
            // Only non-servo setups take their input open/closed states from the inversion
            // parameters at start-up; servo setups keep whatever State the configuration inputs
            // already carry.
            if (!MainWindow.mainWindow.IsServo)
            {
                UpdatePlcInputInversion(Plc.Configuration.Inputs);
            }
            LoadFromCncSoftware();
        }

        // Page Data
        public AuxKeysData AuxKeys { get; set; }
        /// <summary>
        /// Each page property is assigned once in InitializePageDataCollection and the same object
        /// is placed in DataCollection. Replacing one through its setter later does not update
        /// DataCollection, so Load and Save would keep using the old object.
        /// </summary>
        public SpindleSetupData SpindleSetup { get; set; }
        public SecondSpindleSetupData SecondSpindleSetup { get; set; }
        public PWMSetupData PWMSetup { get; set; }
        public AxisHomingData AxisHoming { get; set; }
        public AxisConfigData AxisConfig { get; set; }
        public ATCSetupData ATCSetup { get; set; }
        public DB25SignalData DB25Signal { get; set; }
        public CncControlPreferencesData CncControlPreferences { get; set; }
        public VCPConfigData VCPConfig { get; set; }
        public LubePumpData LubePump { get; set; }
        /// <summary>
        /// The list order is the order of every page Load and Save; the dependencies that rely on
        /// it are listed in InitializePageDataCollection.
        /// </summary>
        public List<IPageData> DataCollection { get; set; }
        public DriveTypeData DriveType { get; set; }
        public InputDefinitionsData InputDefinitions { get; set; }
        public InputDevicesData InputDevices { get; set; }
        public OutputDefinitionsData OutputDefinitions { get; set; }
        public PairedAxesData PairedAxes { get; set; }
        /// <summary>
        /// Read-only, so every page built with this Data shares the same PLC manager for its whole
        /// life.
        /// </summary>
        public Plc.Manager Plc { get; }
        public ProbingData Probing { get; set; }
        public ToolTouchOffData ToolTouchOff { get; set; }
        public TorchTouchOffData TorchTouchOff { get; set; }
        public TorchPreferencesData TorchPreferences { get; set; }
        /// <summary>
        /// Set only by LoadSystemUnits. SaveScaleCounts reads it to decide whether scale counts
        /// need converting to inches.
        /// </summary>
        public Unit Units { get; private set; }
        public WirelessMpgData WirelessMpg { get; set; }
        public HardwiredMPGData HardwiredMPG { get; set; }
        public ScaleInputData ScaleInput { get; set; }
        public ScribeData Scribe { get; set; }
        public RotaryData Rotary { get; set; }

        /// <summary>
        /// Filled by InitializeAxes with Constants.NumAxes axes and never re-created, so references
        /// to its members stay valid across loads.
        /// </summary>
        public List<Axis> Axes { get; private set; } = new List<Axis>();
        /// <summary>
        /// Each AxisN property searches by AxisNumber rather than list position and returns null
        /// when no axis has that number, for example Axis6 when Constants.NumAxes is below 6.
        /// Callers such as UpdateHomeLimitTable and WirelessMpgData dereference these results
        /// directly.
        /// </summary>
        public Axis Axis1 => Axes.Find(x => x.AxisNumber == 1);
        public Axis Axis2 => Axes.Find(x => x.AxisNumber == 2);
        public Axis Axis3 => Axes.Find(x => x.AxisNumber == 3);
        public Axis Axis4 => Axes.Find(x => x.AxisNumber == 4);
        public Axis Axis5 => Axes.Find(x => x.AxisNumber == 5);
        public Axis Axis6 => Axes.Find(x => x.AxisNumber == 6);
        /// <summary>
        /// Filled by InitializeRackMountBin with Constants.RackMountBins entries;
        /// LoadRackMountBinData and SaveRackMountBinData index it by position from 0.
        /// </summary>
        public List<RackMountBin> RackMountBins { get; private set; } = new List<RackMountBin>();
        /// <summary>
        /// Settings for the fixed carousel macro, filled from FixedCarouselSettings.xml and written
        /// back by SaveFixedCarouselData; ATCSetupData.SaveM6Func reads IsFixedCarousel to choose a
        /// macro template.
        /// </summary>
        public FixedCarousel FixedCarousel { get; private set; } = new FixedCarousel();
        /// <summary>
        /// Created with the object and not touched by any other code in this class.
        /// </summary>
        public CncSystem.Manager System { get; private set; } = new CncSystem.Manager();

        /// <summary>
        /// Returns an axis number for a label character. Digits return their own value and letters
        /// are looked up among Axes; the letters N and O get fixed answers before the search.
        /// </summary>
        public int FindAxisFromLabel(char labelChar)
        {
            if (char.IsNumber(labelChar))
            {
                // A digit returns its numeric value without checking that such an axis exists; for
                // example '3' gives 3 even when no axis 3 is configured.
                return Convert.ToInt32(Convert.ToString(labelChar));
            }

            if (char.IsLetter(labelChar))
            {
                labelChar = char.ToUpper(labelChar);
                // 'N' returns 0 before the axis search, so an axis labelled N can never be found
                // through this method. The same 0 is returned for an unknown label.
                if (labelChar == 'N')
                {
                    return 0;
                }
                // 'O' returns 99 without looking at the axes.
                if (labelChar == 'O')
                {
                    return 99;
                }
                // The argument is upper-cased but axis.Label is compared as stored, so only axes
                // with upper-case labels can match. The first matching axis in list order wins.
                foreach (var axis in Axes)
                {
                    if (axis.Label == labelChar)
                    {
                        return axis.AxisNumber;
                    }
                }
            }
            // Unknown letters and any character that is neither digit nor letter end here,
            // returning the same 0 as 'N'.
            return 0;
        }

        /// <summary>
        /// axis is a zero-based row index into HomeLimitTable, not an AxisNumber. The table is
        /// rebuilt from the PLC definitions on every call, so this needs Plc.Definitions to be
        /// loaded.
        /// </summary>
        public int GetHomeInput(int axis)
        {
            UpdateHomeLimitTable();

            // Prefers the positive-direction home input in column 2 and falls back to column 3.
            // Example: a row holding 0 in column 2 and 12 in column 3 returns 12; a row with both
            // 0 returns 0.
            return HomeLimitTable[axis, 2] != 0 ? HomeLimitTable[axis, 2] : HomeLimitTable[axis, 3];
        }

        /// <summary>
        /// Copies a drive definition's defaults into memory only: every axis, the PLC
        /// configuration, the static step settings on Axis and the DB25 header choice. Nothing
        /// reaches the controller until SaveToCncSoftware runs. DB25Signal must already exist,
        /// which holds once InitializePageDataCollection has run.
        /// </summary>
        public void LoadDriveData(Drive drive)
        {
            foreach (var axis in Axes)
            {
                axis.LoadDriveData(drive);
            }

            Plc.Configuration.LoadDriveData(drive);
            // DriveFaultDelay and StepFrequency are static members of Axis, so a single drive sets
            // them for all axes at once. SaveAxisData writes them through Axis.SaveDriveFaultDelay
            // and Axis.SaveStepFrequency.
            Axis.DriveFaultDelay = drive.DriveFaultDelay;
            Axis.StepFrequency = drive.StepRate;
            // Only the header selection is taken from the drive; the DB25 pin map keeps its loaded
            // values.
            DB25Signal.HeaderSelection = drive.HeaderType;
        }

        /// <summary>
        /// Units and axis data load before the pages, so pages that read axes, such as ATCSetupData
        /// reading AxisParamValue, see current values. This is also called from the constructor,
        /// and can be called again later to discard unsaved edits in memory.
        /// </summary>
        public void LoadFromCncSoftware()
        {
            LoadSystemUnits();
            LoadAxisData();

            // The rack-mount and carousel XML load only for mill or router, and they load before
            // the pages because ATCSetupData.Load copies Speed, which LoadRackMountBinData sets,
            // into RackMount.Speed and Carousel.Speed.
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
            {
                LoadRackMountBinData();
                LoadFixedCarouselSettings();
            }

            // Pages load in DataCollection order. DriveTypeData loads a second time here after
            // loading in its own constructor, so its drive lists are refreshed.
            foreach (var pageData in DataCollection)
            {
                pageData.Load();
            }
        }

        /// <summary>
        /// Writes the whole configuration back to the controller and disk. plcTable supplies the
        /// inputs for SetPlcInputInversion. Progress goes to
        /// MainWindow.mainWindow.SavingBackgroundWorker: the pages share 0 to 60, then fixed steps
        /// of 70, 80, 85 and 90. BurstMode is on for the duration and switched off as the last
        /// step.
        /// </summary>
        public void SaveToCncSoftware(Plc.Configuration.Manager plcTable)
        {
            MainWindow.skin.BurstMode = true;

            var count = 1;
            foreach (var pageData in DataCollection)
            {
                pageData.Save();
                // Integer division spreads the page saves over 0 to 60. With the 25 pages in
                // DataCollection, the first report is 1 * 60 / 25 = 2, the tenth is 600 / 25 = 24
                // and the last is 60.
                var percent = (count * 60) / DataCollection.Count;
                MainWindow.mainWindow.SavingBackgroundWorker.ReportProgress(percent);
                count++;
            }
            // Axis data is written only after every page has saved, so the home and limit table is
            // built from final in-memory page values such as PairedAxes settings and
            // AxisHoming.LimitAllSwitchState.
            SaveAxisData();
            MainWindow.mainWindow.SavingBackgroundWorker.ReportProgress(70);
            
            // The rack-mount XML and macros and the fixed-carousel XML and macro are written only
            // for mill or router, matching the condition used when loading them.
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
            {
                SaveRackMountBinData();
                SaveFixedCarouselData();
            }
            MainWindow.mainWindow.SavingBackgroundWorker.ReportProgress(80);
           
            // SetupLimitOverride reads HomeLimitTable, which SaveAxisData has just rebuilt on
            // non-servo setups; running it earlier would use a stale table.
            SetupLimitOverride();
            MainWindow.mainWindow.SavingBackgroundWorker.ReportProgress(85);
           
            // Every step that depends on PLC definitions is skipped when no definitions are
            // loaded, including the input-inversion rebuild.
            if (MainWindow.plc.Definitions != null)
            {
                if (!MainWindow.mainWindow.IsHickory)
                {
                    var probeTripped = MainWindow.plc.Definitions.IsSelected("ProbeTripped");
                    var ttTriggered = MainWindow.plc.Definitions.IsSelected("ToolTouchOffTriggered");
                    // Parameter 404 gets 70000 plus the configuration's ProbeToolMemBit only when
                    // both ProbeTripped and ToolTouchOffTriggered are selected; for example a
                    // ProbeToolMemBit of 5 stores 70005. Any other combination stores 0, and
                    // IsHickory setups skip this parameter entirely.
                    var probeToolInput = probeTripped && ttTriggered ? 70000 + MainWindow.plc.Configuration.ProbeToolMemBit : 0;
                    MainWindow.skin.parameter.SetMachineParameter(404, probeToolInput);
                }

                if (MainWindow.plc.Definitions.IsSelected("EStopOk"))
                {
                    // ESTOP Function
                    var estopInputNum = MainWindow.plc.Definitions.FindIONumber("EStopOk");
                    // Example: EStopOk assigned to input 9 stores -9 in the e-stop input
                    // parameter.
                    GeneralUtils.SetParameterValue(CNC12Parameters.ESTOP_INPUT_PARM, estopInputNum * -1); // Needs the be negative
                }

                // With a custom PLC the inversion parameters already on the controller are left
                // untouched; otherwise they are cleared and rebuilt from plcTable.
                if (!MainWindow.wizardSettings.CustomPLC)
                {
                    SetPlcInputInversion(plcTable);
                }
            }
            MainWindow.mainWindow.SavingBackgroundWorker.ReportProgress(90);

            MainWindow.skin.BurstMode = false;
        }

        /// <summary>
        /// Rebuilds HomeLimitTable from scratch from every selected definition whose function is a
        /// Boundary; Plc.Definitions must not be null. Per-axis functions write into row Axis - 1,
        /// and rows outside 0 to Axes.Count - 1 are ignored. The named all-axis functions then fill
        /// many rows at once through the helper methods below.
        /// </summary>
        public void UpdateHomeLimitTable()
        {
            ClearHomeLimitTable();

            // Only selected definitions count, so a function that is deselected leaves its slots
            // at the 0 set by ClearHomeLimitTable.
            var boundaries = Plc.Definitions.Selected.Where(definition => definition.Function is Plc.Function.Boundary).ToList();

            // The list is sorted by Axis ascending and then reversed, so definitions are visited
            // from the highest Axis down and a later write to the same slot overwrites an earlier
            // one. An all-axis definition whose Axis is lower than every per-axis one is visited
            // after them, and because UpdateForHomeAll only fills empty home slots, the per-axis
            // home inputs then keep precedence.
            boundaries.Sort(
                (x, y) => (x.Function as Plc.Function.Boundary).Axis.CompareTo((y.Function as Plc.Function.Boundary).Axis));
            
            boundaries.Reverse();
            for (var i = 0; i < boundaries.Count; i++)
            {
                var function = (Plc.Function.Boundary) boundaries[i].Function;
                // By default the column is the boundary's own Direction value, which indexes
                // columns 0 or 1 for limits; SaveAxisData sends column 0 as the positive limit and
                // column 1 as the negative one.
                var direction = (int)function.Direction;
                var axisNumber = (function.Axis - 1);   // Convert Function.Axis to ACORN axis number
                // These are exact type comparisons, so a subclass of Home, HomeLimit or Limit sets
                // none of the three flags and is only handled if its Name matches one of the
                // all-axis names below.
                var isAHomingFunction = function.GetType() == typeof(Plc.Function.Home);
                var isAHomeLimitFunction = function.GetType() == typeof(HomeLimit);
                var isALimitFunction = function.GetType() == typeof(Plc.Function.Limit);

                // Home and HomeLimit functions store the IO number in a home column chosen from
                // the axis's homing direction; the existing comment explains why the direction
                // comes from the axis.
                if (isAHomingFunction || isAHomeLimitFunction)
                {
                    // Homing input works differently depending on homing direction.
                    // If using a home reference mark, the direction will be always be Positive.
                    // If using a home switch, the direction will be Positive or Negative.

                    switch (axisNumber)
                    {
                        case 0: direction = (int)Axis1.HomingDirection; break;
                        case 1: direction = (int)Axis2.HomingDirection; break;
                        case 2: direction = (int)Axis3.HomingDirection; break;
                        case 3: direction = (int)Axis4.HomingDirection; break;
                        case 4: direction = (int)Axis5.HomingDirection; break;
                        case 5: direction = (int)Axis6.HomingDirection; break;
                    }

                    // The home input goes into column HomingDirection + 2; for example a
                    // HomingDirection whose integer value is 1 on row 0 stores the IO number in
                    // HomeLimitTable[0, 3]. An axis number outside the table writes nothing.
                    if (axisNumber >= 0 && axisNumber < Axes.Count)
                    {
                        HomeLimitTable[axisNumber, direction + 2] = boundaries[i].IONumber;
                    }
                }

                // A HomeLimit function sets both a home slot and a limit slot. For HomeLimit the
                // direction variable has already been replaced by the axis's HomingDirection in
                // the branch above, so its limit lands in the column matching the homing
                // direction.
                if ((isALimitFunction || isAHomeLimitFunction) && axisNumber >= 0 && axisNumber < Axes.Count)
                {
                    HomeLimitTable[axisNumber, direction] = boundaries[i].IONumber;
                }

                // The all-axis functions are matched by Name, not by type, and still pass through
                // the per-axis checks above first; with an axis number outside the table those
                // checks write nothing.
                if (function.Name == "HomeAll")
                {
                    UpdateForHomeAll(boundaries, i);
                }

                if (function.Name == "LimitAll")
                {
                    // AxisHoming.LimitAllSwitchState, loaded by AxisHomingData, decides whether
                    // every limit slot gets 71000 or the LimitAll definition's IO number.
                    UpdateForLimitAll(boundaries, i, AxisHoming.LimitAllSwitchState);
                }

                if (function.Name == "HomeLimitAll")
                {
                    UpdateForHomeLimitAll(boundaries, i);
                }

                // SlavedHomeInput ignores the definition's own IO number and stores
                // PairedAxes.SlaveInput, truncated to int, into row 3 at Axis4's homing-direction
                // column.
                if (function.Name == "SlavedHomeInput")
                {
                    var axis = 3;  //ACORN should always be axis 4, thus index = 3
                    HomeLimitTable[axis, (int) Axis4.HomingDirection + 2] = (int)PairedAxes.SlaveInput;
                }
            }
        }

        /// <summary>
        /// Sets each input's State from the inversion parameters. Each parameter from
        /// INPUT_INVERSION_START_PARM on holds 16 inputs, one bit per input, and a set bit means
        /// NormallyClosed while a clear bit means NormallyOpen.
        /// </summary>
        public void UpdatePlcInputInversion(IEnumerable<Definition> inputs)
        {
            // Example: input 20 gives (20 - 1) / 16 = 1, so the first parameter after the start,
            // and bit (19 & 0xf) = 3. Input 16 gives parameter offset 0 and bit 15; input 17 moves
            // to offset 1 and bit 0.
            foreach (var input in inputs)
            {
                // Math to determine trigger state for each input
                var param = (int)CNC12Parameters.INPUT_INVERSION_START_PARM + ((input.IONumber - 1) / 16);
                var bitOffset = ((input.IONumber - 1) & 0xf);
                var isSet = GeneralUtils.IsBitSet(Convert.ToInt32(GeneralUtils.GetParameterValue((CNC12Parameters)param)), bitOffset);
                input.State = isSet ? InputType.NormallyClosed : InputType.NormallyOpen;
            }
        }

        /// <summary>
        /// Zeroes the start parameter and four more given by raw number, so every inversion bit is
        /// clear before SetPlcInputInversion sets the individual inputs.
        /// </summary>
        private static void ClearInputInversions()
        {
            GeneralUtils.SetParameterValue(CNC12Parameters.INPUT_INVERSION_START_PARM, 0);
            GeneralUtils.SetParameterValue((CNC12Parameters)912, 0);
            GeneralUtils.SetParameterValue((CNC12Parameters)913, 0);
            GeneralUtils.SetParameterValue((CNC12Parameters)914, 0);
            GeneralUtils.SetParameterValue((CNC12Parameters)915, 0);
        }

        /// <summary>
        /// Called before every rebuild so that slots belonging to definitions that have been
        /// removed or deselected do not survive.
        /// </summary>
        private void ClearHomeLimitTable()
        {
            for (var i = 0; i < Constants.NumAxes; i++)
            {
                for (var j = 0; j < 4; j++)
                {
                    HomeLimitTable[i, j] = 0;
                }
            }
        }

        /// <summary>
        /// Axis numbers run from 1 to Constants.NumAxes, matching the AxisNumber - 1 row index used
        /// throughout HomeLimitTable.
        /// </summary>
        private void InitializeAxes()
        {
            for (var i = 0; i < Constants.NumAxes; i++)
            {
                var axis = new Axis {AxisNumber = i + 1};
                Axes.Add(axis);
            }
        }

        /// <summary>
        /// Bins are numbered from 1; LoadRackMountBinData later replaces BinNumber with the value
        /// read from XML when one is present.
        /// </summary>
        private void InitializeRackMountBin()
        {
            for (var i = 0; i < Constants.RackMountBins; i++)
            {
                var rackmountBinSetup = new RackMountBin {BinNumber = i + 1};
                RackMountBins.Add(rackmountBinSetup);
            }
        }

        /// <summary>
        /// AxisHoming, ATCSetup and DriveType receive this Data instance; DriveTypeData loads
        /// immediately in its constructor, so Plc must already be set when this runs.
        /// InputDefinitions and OutputDefinitions receive the shared PLC manager.
        /// </summary>
        private void InitializePageDataCollection()
        {
            CncControlPreferences = new CncControlPreferencesData();
            VCPConfig = new VCPConfigData();
            InputDevices = new InputDevicesData();


            AxisHoming = new AxisHomingData(this);
            ATCSetup = new ATCSetupData(this); 
            PairedAxes = new PairedAxesData();
            Probing = new ProbingData();
            ToolTouchOff = new ToolTouchOffData();
            TorchTouchOff = new TorchTouchOffData();
            TorchPreferences = new TorchPreferencesData();
            
            WirelessMpg = new WirelessMpgData();
            InputDefinitions = new InputDefinitionsData(Plc);
            OutputDefinitions = new OutputDefinitionsData(Plc);
            DriveType = new DriveTypeData(this);
            AxisConfig = new AxisConfigData();
            DB25Signal = new DB25SignalData();
            AuxKeys = new AuxKeysData();
            WirelessMpg = new WirelessMpgData();
            SpindleSetup = new SpindleSetupData();
            PWMSetup = new PWMSetupData();
            LubePump = new LubePumpData();
            HardwiredMPG = new HardwiredMPGData();
            SecondSpindleSetup = new SecondSpindleSetupData();
            ScaleInput = new ScaleInputData();
            Scribe = new ScribeData();
            Rotary = new RotaryData();

            // This list fixes the Load and Save order. SpindleSetup saves before PWMSetup and
            // HardwiredMPG, which read its values after its Save may have forced the encoder flag
            // on. WirelessMpg saves before HardwiredMPG, and both write MPG_1_ENCODER_INPUT.
            // Probing and ToolTouchOff save before InputDefinitions, whose SetProbeDetect reads
            // their inhibit flags. ToolTouchOff saves before TorchTouchOff, so on plasma the torch
            // values of the shared detector-height and input-type parameters are what remain.
            // AxisConfig saves before Rotary, so Rotary's jog increment wins.
            DataCollection = new List<IPageData>
            {
                VCPConfig, SpindleSetup, DB25Signal, AxisConfig, CncControlPreferences, InputDevices, PairedAxes, Probing,
                ToolTouchOff, TorchTouchOff, TorchPreferences, WirelessMpg, InputDefinitions, OutputDefinitions, DriveType, AxisHoming,
                AuxKeys, LubePump, PWMSetup, HardwiredMPG, SecondSpindleSetup,
                ATCSetup, ScaleInput, Scribe, Rotary
            };
        }

        /// <summary>
        /// Maps AxisNumber 1 to 6 to the pipe's axis enum value and to the base parameter of that
        /// axis's property block, then lets each Axis load itself from them.
        /// </summary>
        private void LoadAxisData()
        {
            CentroidAPI.CNCPipe.Axes axes = 0;
            CNC12Parameters parameter = CNC12Parameters.ESTOP_INPUT_PARM;

            foreach (var axis in Axes)
            {
                switch (axis.AxisNumber)
                {
                    case 1:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_1;
                        parameter = CNC12Parameters.AXIS_PROPERTY_BASE_PARM;
                        break;
                    case 2:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_2;
                        parameter = CNC12Parameters.AXIS_PROPERTY_AXIS_2;
                        break;
                    case 3:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_3;
                        parameter = CNC12Parameters.AXIS_PROPERTY_AXIS_3;
                        break;
                    case 4:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_4;
                        parameter = CNC12Parameters.AXIS_PROPERTY_AXIS_4;
                        break;
                    case 5:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_5;
                        parameter = CNC12Parameters.AXIS_PROPERTY_BASE_PARM2;
                        break;
                    case 6:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_6;
                        parameter = CNC12Parameters.AXIS_PROPERTY_AXIS_6;
                        break;
                }
                // Each axis reads its own settings through the axis enum value and base parameter
                // chosen by the switch above.
                axis.Load(axes, parameter);
            }
            // The static inversion, step frequency and drive fault delay load once after all axes,
            // since they are shared by every Axis instance.
            Axis.LoadAxisInversion();
            Axis.LoadStepFrequency();
            Axis.LoadDriveFaultDelay();
        }

        /// <summary>
        /// Reads RackMountBin.xml into ATCSetup.Speed and RackMountBins, falling back to defaults
        /// when the file or any element is missing or unreadable. Runs only for mill or router,
        /// before the pages load.
        /// </summary>
        private void LoadRackMountBinData()
        {
            // If the rack mount bin settings file does not exist, we need to create it so we don't get an exception
            var xmlDocument = new XmlDocument();
            // XmlDocument.Load fails with an exception for a missing file or malformed XML; both
            // cases end in the catch below.
            try
            {
                xmlDocument.Load(RTCRackMountBinXML);
            }
            catch
            {
                // On any load failure a file holding an empty Table root is written, but
                // xmlDocument itself stays empty, so root below is null and every bin takes its
                // defaults in this call; the next call finds the new file.
                var emptyDocument = new XmlDocument();
                emptyDocument.LoadXml("<Table></Table>");
                using (var xmlTextWriter = new XmlTextWriter(RTCRackMountBinXML, null) {Formatting = Formatting.Indented})
                {
                    emptyDocument.Save(xmlTextWriter);
                }
            }

            // DocumentElement is null when the load above failed, and the following steps rely on
            // that to fall through to defaults.
            var root = xmlDocument.DocumentElement;

            try
            {
                // A null root skips the assignment and leaves Speed as it was; a missing or
                // non-numeric Speed element throws and sets 50 instead.
                if (root != null)
                {
                    ATCSetup.Speed = Convert.ToDouble(root.SelectSingleNode("Speed").InnerText);
                }
            }
            catch
            {
                ATCSetup.Speed = 50;
            }

            // Grab all the bin nodes
            XmlNodeList bins;
            try
            {
                // With a null root this call throws, so bins becomes null and every bin in the
                // loop below falls back to defaults.
                bins = root.SelectNodes("Bin");
            }
            catch
            {
                bins = null;
            }

            // Bins are matched by position, not by BinNumber: the i-th Bin element fills
            // RackMountBins[i]. A null list, a shorter list, a missing child element or a bad
            // number resets all six fields of that bin.
            for (var i = 0; i < Constants.RackMountBins; i++)
            {
                try
                {
                    // Convert uses the current culture, matching the ToString calls that
                    // SaveRackMountBinData uses when writing these values.
                    RackMountBins[i].BinNumber = Convert.ToInt32(bins[i].SelectSingleNode("BinNumber").InnerText);
                    RackMountBins[i].XPosition = Convert.ToDouble(bins[i].SelectSingleNode("XPosition").InnerText);
                    RackMountBins[i].YPosition = Convert.ToDouble(bins[i].SelectSingleNode("YPosition").InnerText);
                    RackMountBins[i].DistancetoClear = Convert.ToDouble(bins[i].SelectSingleNode("DistancetoClear").InnerText);
                    RackMountBins[i].ClearingAxis = Convert.ToInt32(bins[i].SelectSingleNode("ClearingAxis").InnerText);
                    RackMountBins[i].ZHeight = Convert.ToDouble(bins[i].SelectSingleNode("ZHeight").InnerText);
                }
                catch (Exception)
                {
                    // Example: a failure on index 2 gives BinNumber 3, zero X, Y, clearance and Z,
                    // and ClearingAxis 1, the same defaults the macro writer treats as clearing
                    // along X.
                    RackMountBins[i].BinNumber = i + 1;
                    RackMountBins[i].XPosition = 0;
                    RackMountBins[i].YPosition = 0;
                    RackMountBins[i].DistancetoClear = 0;
                    RackMountBins[i].ClearingAxis = 1;
                    RackMountBins[i].ZHeight = 0;
                }
            }
        }

        /// <summary>
        /// Same create-if-missing step as LoadRackMountBinData, but each setting has its own try,
        /// so one bad or missing element resets only that setting. Defaults are a fixed carousel,
        /// clearance 0, clearing axis 1 and MoveOnlyClearanceAndZAxis false.
        /// </summary>
        private void LoadFixedCarouselSettings()
        {
            // If the fixed carousel setting file does not exist, we need to create it so we don't get an exception
            var xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.Load(Data.FixedCarouselSettings);
            }
            catch
            {
                var emptyDocument = new XmlDocument();
                emptyDocument.LoadXml("<Table></Table>");
                using (var xmlTextWriter = new XmlTextWriter(Data.FixedCarouselSettings, null) { Formatting = Formatting.Indented })
                {
                    emptyDocument.Save(xmlTextWriter);
                }
            }

            // root is null after a failed load, so every Parse below throws on the null node and
            // its default applies.
            var root = xmlDocument.DocumentElement;
            try
            {
                // bool.Parse accepts True or False in any case, which is what bool.ToString writes
                // in SaveFixedCarouselData.
                this.FixedCarousel.IsFixedCarousel = bool.Parse(root.SelectSingleNode("FixedCarousel").InnerText);
            }
            catch
            {
                this.FixedCarousel.IsFixedCarousel = true;
            }

            try
            {
                this.FixedCarousel.DistanceToClear = double.Parse(root.SelectSingleNode("DistanceToClear").InnerText);
            }
            catch
            {
                this.FixedCarousel.DistanceToClear = 0;
            }

            try
            {
                this.FixedCarousel.ClearingAxis = int.Parse(root.SelectSingleNode("ClearingAxis").InnerText);
            }
            catch
            {
                this.FixedCarousel.ClearingAxis = 1;
            }

            try
            {
                // The element name MoveClearanceAndZAxis differs from the property name; it must
                // stay equal to the name SaveFixedCarouselData writes.
                this.FixedCarousel.MoveOnlyClearanceAndZAxis = bool.Parse(root.SelectSingleNode("MoveClearanceAndZAxis").InnerText);
            }
            catch
            {
                this.FixedCarousel.MoveOnlyClearanceAndZAxis = false;
            }
        }

        /// <summary>
        /// Reads the default units of measure from the controller state; any value other than
        /// imperial or metric leaves Units unchanged.
        /// </summary>
        private void LoadSystemUnits()
        {
           MainWindow.skin.state.GetUnitsOfMeasureDefault(out CentroidAPI.CNCPipe.State.UnitsOfMeasure units);
            switch (units)
            {
                case CentroidAPI.CNCPipe.State.UnitsOfMeasure.IMPERIAL:
                    Units = Unit.Imperial;
                    break;
                case CentroidAPI.CNCPipe.State.UnitsOfMeasure.METRIC:
                    Units = Unit.Metric;
                    break;
            }
        }

        /// <summary>
        /// On non-servo setups the table is rebuilt from PLC definitions first; on servo setups it
        /// is used as it stands. LowResolutionMode is cleared and the static axis settings are
        /// saved before the per-axis loop, then each axis gets its four limit and home inputs
        /// followed by its own settings.
        /// </summary>
        private void SaveAxisData()
        {
            if (!MainWindow.mainWindow.IsServo)
            {
                UpdateHomeLimitTable();
            }

            CentroidAPI.CNCPipe.Axes axes = 0;
            CNC12Parameters parameter = CNC12Parameters.ESTOP_INPUT_PARM;

            // Set before the static saves and the per-axis Save calls, so all of them see it
            // cleared.
            Axis.LowResolutionMode = false;

            Axis.SaveAxisInversion();
            Axis.SaveStepFrequency();
            Axis.SaveDriveFaultDelay();

            // The switch maps AxisNumber 1 to 6 to the same axis enum values and base parameters
            // that LoadAxisData uses, so load and save address the same blocks.
            foreach (var axis in Axes)
            {
                switch (axis.AxisNumber)
                {
                    case 1:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_1;
                        parameter = CNC12Parameters.AXIS_PROPERTY_BASE_PARM;
                        break;
                    case 2:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_2;
                        parameter = CNC12Parameters.AXIS_PROPERTY_AXIS_2;
                        break;
                    case 3:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_3;
                        parameter = CNC12Parameters.AXIS_PROPERTY_AXIS_3;
                        break;
                    case 4:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_4;
                        parameter = CNC12Parameters.AXIS_PROPERTY_AXIS_4;
                        break;
                    case 5:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_5;
                        parameter = CNC12Parameters.AXIS_PROPERTY_BASE_PARM2;
                        break;
                    case 6:
                        axes = CentroidAPI.CNCPipe.Axes.AXIS_6;
                        parameter = CNC12Parameters.AXIS_PROPERTY_AXIS_6;
                        break;
                }
                
                // Columns 0 to 3 of row AxisNumber - 1 map to positive limit, negative limit,
                // positive home limit and negative home limit in that order; a 0 in a column sends
                // 0 for that input.
                var limitPosInput = HomeLimitTable[axis.AxisNumber - 1, 0];
                var limitNegInput = HomeLimitTable[axis.AxisNumber - 1, 1];
                var homeLimitPosInput = HomeLimitTable[axis.AxisNumber - 1, 2];
                var homeLimitNegInput = HomeLimitTable[axis.AxisNumber - 1, 3];

                // Update input and direction
                MainWindow.skin.axis.SetLimit(axes, CentroidAPI.CNCPipe.Axis.Direction.POSITIVE, limitPosInput);
                MainWindow.skin.axis.SetLimit(axes, CentroidAPI.CNCPipe.Axis.Direction.NEGATIVE, limitNegInput);
                MainWindow.skin.axis.SetHomeLimit(axes, CentroidAPI.CNCPipe.Axis.Direction.POSITIVE, homeLimitPosInput);
                MainWindow.skin.axis.SetHomeLimit(axes, CentroidAPI.CNCPipe.Axis.Direction.NEGATIVE, homeLimitNegInput);

                // The per-axis settings are saved after the limit inputs for the same axis.
                axis.Save(axes, parameter);
            }
        }

        /// <summary>
        /// Writes Speed and every bin to RackMountBin.xml, then one positioning macro per bin into
        /// a fixed folder. The macros take their coordinates from RackMountBins and their L values
        /// from ATCSetup.Speed.
        /// </summary>
        private void SaveRackMountBinData()
        {
            // Rack Mount Bin Configuration
            XmlDocument xmlDocument = new XmlDocument();
            // The XML is built as text and parsed back so it can be saved indented. Values use
            // ToString with the current culture, which is what the Convert calls in
            // LoadRackMountBinData expect.
            StringBuilder rackmountBin = new StringBuilder();
            rackmountBin.Append("<Speed>" + this.ATCSetup.Speed.ToString() + "</Speed>");
            
            for (int i = 0; i < Constants.RackMountBins; i++)
            {
                rackmountBin.Append("<Bin>");
                rackmountBin.Append("<BinNumber>" + this.RackMountBins[i].BinNumber.ToString() + "</BinNumber>");
                rackmountBin.Append("<XPosition>" + this.RackMountBins[i].XPosition.ToString() + "</XPosition>");
                rackmountBin.Append("<YPosition>" + this.RackMountBins[i].YPosition.ToString() + "</YPosition>");
                rackmountBin.Append("<DistancetoClear>" + this.RackMountBins[i].DistancetoClear.ToString() + "</DistancetoClear>");
                rackmountBin.Append("<ClearingAxis>" + this.RackMountBins[i].ClearingAxis.ToString() + "</ClearingAxis>");
                rackmountBin.Append("<ZHeight>" + this.RackMountBins[i].ZHeight.ToString() + "</ZHeight>");
                rackmountBin.Append("</Bin>");
            }

            // Bin elements appear in list order, which is the order LoadRackMountBinData reads
            // them back by position.
            xmlDocument.LoadXml("<Table>" + rackmountBin?.ToString() + "</Table>");
            using (XmlTextWriter textWriter = new XmlTextWriter(RTCRackMountBinXML, null) {Formatting = Formatting.Indented})
            {
                xmlDocument.Save(textWriter);
            }

            var directory = "c:\\cncm\\system\\rackmountbins\\";

            // Creates a rack mount bins folder if it does not already exist.
            // VCP needs a folder with the macros; otherwise it will lose communication
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // One file per bin named from its BinNumber, so bin 3 writes tool3position.cnc.
            // Existing files are deleted and recreated, and two bins sharing a BinNumber write the
            // same file with the later bin's content.
            for(var i = 0; i < Constants.RackMountBins; i++)
            {
                // BinNumber comes from the in-memory bin, so it follows whatever
                // LoadRackMountBinData read or defaulted.
                var fileName = directory + "tool" + Convert.ToString(this.RackMountBins[i].BinNumber) + "position.cnc";
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                using (FileStream fileStream = File.Create(fileName))
                {
                    string macro = "";

                    // The macro dispatches on #A from 1 to 8 to a block that makes a G53
                    // machine-coordinate move and jumps to N1000. ClearingAxis 1 adds
                    // DistancetoClear to X in blocks 500 and 700 and moves X in 600 and 700.
                    // Example: X 10, Y 4, clearance 2 and Speed 50 give N500 G53 X12Y4 and N700
                    // G53 X12 L50.
                    if(this.RackMountBins[i].ClearingAxis == 1)
                    { 
                        macro = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool" +
                                                    "\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool" +
                                                    "\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool" +
                                                    "\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool" +
                                                    "\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position" +
                                                    "\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers" +
                                                    "\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers" +
                                                    "\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L" +
                                                    "\r\n" +
                                                    "\r\nN100 ;X Position of Tool" +
                                                    "\r\nG53 X{0}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN200 ;Y Position of Tool" +
                                                    "\r\nG53 Y{1}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN300 ;XY Position of Tool" +
                                                    "\r\nG53 X{2}Y{3}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN400 ;Z Height " +
                                                    "\r\nG53 Z{4}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN500 ;XY Position with Clearance Added" +
                                                    "\r\nG53 X{5}Y{6}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN600 ;Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{7} L{8}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{9} L{10}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN800 ;Z Height with L (For Hole Type Rack)" +
                                                    "\r\nG53 Z{11} L{12}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN1000",
                                                    this.RackMountBins[i].XPosition, 
                                                    this.RackMountBins[i].YPosition, 
                                                    this.RackMountBins[i].XPosition, 
                                                    this.RackMountBins[i].YPosition, 
                                                    this.RackMountBins[i].ZHeight, 
                                                    (this.RackMountBins[i].XPosition + this.RackMountBins[i].DistancetoClear), 
                                                    this.RackMountBins[i].YPosition, 
                                                    this.RackMountBins[i].XPosition, 
                                                    this.ATCSetup.Speed,  
                                                    (this.RackMountBins[i].XPosition + this.RackMountBins[i].DistancetoClear), 
                                                    this.ATCSetup.Speed, 
                                                    this.RackMountBins[i].ZHeight,
                                                    this.ATCSetup.Speed);
                    } 
                    else if (this.RackMountBins[i].ClearingAxis == 2)
                    {
                        // ClearingAxis 2 adds DistancetoClear to Y instead, and blocks 600 and 700
                        // move Y. Example: X 10, Y 4, clearance 2 and Speed 50 give N500 G53
                        // X10Y6, N600 G53 Y4 L50 and N700 G53 Y6 L50.
                        macro = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool" +
                                                    "\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool" +
                                                    "\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool" +
                                                    "\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool" +
                                                    "\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position" +
                                                    "\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers" +
                                                    "\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers" +
                                                    "\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L" +
                                                    "\r\n" +
                                                    "\r\nN100 ;X Position of Tool" +
                                                    "\r\nG53 X{0}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN200 ;Y Position of Tool" +
                                                    "\r\nG53 Y{1}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN300 ;XY Position of Tool" +
                                                    "\r\nG53 X{2}Y{3}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN400 ;Z Height " +
                                                    "\r\nG53 Z{4}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN500 ;XY Position with Clearance Added" +
                                                    "\r\nG53 X{5}Y{6}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN600 ;Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 Y{7} L{8}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 Y{9} L{10}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN800 ;Z Height with L (For Hole Type Rack)" +
                                                    "\r\nG53 Z{11} L{12}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\nN1000",
                                                    this.RackMountBins[i].XPosition, 
                                                    this.RackMountBins[i].YPosition, 
                                                    this.RackMountBins[i].XPosition, this.RackMountBins[i].YPosition, 
                                                    this.RackMountBins[i].ZHeight, 
                                                    this.RackMountBins[i].XPosition, 
                                                    (this.RackMountBins[i].YPosition + this.RackMountBins[i].DistancetoClear), 
                                                    this.RackMountBins[i].YPosition, 
                                                    this.ATCSetup.Speed, 
                                                    (this.RackMountBins[i].YPosition + this.RackMountBins[i].DistancetoClear),
                                                    this.ATCSetup.Speed, 
                                                    this.RackMountBins[i].ZHeight, 
                                                    this.ATCSetup.Speed);
                    }
                    else
                    {
                        // Any other ClearingAxis adds no clearance: block 500 repeats the XY
                        // position of block 300, and blocks 600 and 700 both move X to the tool's
                        // X position with the speed as L.
                        macro = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool" +
                                                    "\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool" +
                                                    "\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool" +
                                                    "\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool" +
                                                    "\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position" +
                                                    "\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers" +
                                                    "\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers" +
                                                    "\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L" +
                                                    "\r\n" +
                                                    "\r\nN100 ;X Position of Tool" +
                                                    "\r\nG53 X{0}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN200 ;Y Position of Tool" +
                                                    "\r\nG53 Y{1}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN300 ;XY Position of Tool" +
                                                    "\r\nG53 X{2}Y{3}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN400 ;Z Height " +
                                                    "\r\nG53 Z{4}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN500 ;XY Position with Clearance Added" +
                                                    "\r\nG53 X{5}Y{6}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN600 ;Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{7} L{8}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{9} L{10}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN800 ;Z Height with L (For Hole Type Rack)" +
                                                    "\r\nG53 Z{11} L{12}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\nN1000",
                                                    this.RackMountBins[i].XPosition, 
                                                    this.RackMountBins[i].YPosition, 
                                                    this.RackMountBins[i].XPosition, 
                                                    this.RackMountBins[i].YPosition, 
                                                    this.RackMountBins[i].ZHeight, 
                                                    this.RackMountBins[i].XPosition,
                                                    this.RackMountBins[i].YPosition, 
                                                    this.RackMountBins[i].XPosition, 
                                                    this.ATCSetup.Speed, 
                                                    this.RackMountBins[i].XPosition, 
                                                    this.ATCSetup.Speed, 
                                                    this.RackMountBins[i].ZHeight, 
                                                    this.ATCSetup.Speed);
                    }

                    // UTF8Encoding(true) only affects GetPreamble; GetBytes returns the encoded
                    // text alone, so the file contains the macro without a byte-order mark.
                    byte[] fileBytes = new UTF8Encoding(true).GetBytes(macro);
                    fileStream.Write(fileBytes, 0, fileBytes.Length);
                }
                directory = "c:\\cncm\\system\\rackmountbins\\";
            }
        }

        /// <summary>
        /// Writes the FixedCarousel settings to FixedCarouselSettings.xml and a single macro,
        /// fixedcarouselpositions.cnc. The macro uses ATCSetup.Carousel's positions, which
        /// ATCSetupData.Load reads from G30 reference point axes 1 to 3, and ATCSetup.Speed for
        /// every L word.
        /// </summary>
        private void SaveFixedCarouselData()
        {
            // Fixed Carousel Configuration
            XmlDocument xmlDocument = new XmlDocument();
            StringBuilder fixedCarousel = new StringBuilder();
            // Booleans are written with ToString, giving True or False, which bool.Parse in
            // LoadFixedCarouselSettings reads back.
            fixedCarousel.Append("<FixedCarousel>" + this.FixedCarousel.IsFixedCarousel.ToString() + "</FixedCarousel>");
            fixedCarousel.Append("<DistanceToClear>" + this.FixedCarousel.DistanceToClear.ToString() + "</DistanceToClear>");
            fixedCarousel.Append("<ClearingAxis>" + this.FixedCarousel.ClearingAxis.ToString() + "</ClearingAxis>");
            fixedCarousel.Append("<MoveClearanceAndZAxis>" + this.FixedCarousel.MoveOnlyClearanceAndZAxis.ToString() + "</MoveClearanceAndZAxis>");

            xmlDocument.LoadXml("<Table>" + fixedCarousel?.ToString() + "</Table>");
            using (XmlTextWriter textWriter = new XmlTextWriter(FixedCarouselSettings, null) { Formatting = Formatting.Indented })
            {
                xmlDocument.Save(textWriter);
            }

            var directory = "c:\\cncm\\system\\fixedcarousel\\";

            // Creates a fixed carousel folder if it does not already exist.
            // VCP needs a folder with the macros; otherwise it will lose communication
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // From here directory holds the full macro file path rather than the folder.
            directory = directory + "fixedcarouselpositions.cnc";
            if (File.Exists(directory))
            {
                File.Delete(directory);
            }

            using (FileStream fileStream = File.Create(directory))
            {
                var macro = "";

                // With only the clearance axis and Z moving, some blocks carry a single axis word.
                // With clearing axis 2, blocks 300 and 500 move Y only.
                if (this.FixedCarousel.MoveOnlyClearanceAndZAxis)
                {
                    // With MoveOnlyClearanceAndZAxis and clearing axis 1, blocks 300 and 500 carry
                    // X only, so this format takes 11 arguments instead of 13. Example: carousel X
                    // 20, clearance 3 and Speed 40 give N500 G53 X23 and N700 G53 X23 L40.
                    if(this.FixedCarousel.ClearingAxis == 1)
                    {
                        macro = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool" +
                                                    "\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool" +
                                                    "\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool" +
                                                    "\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool" +
                                                    "\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position" +
                                                    "\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers" +
                                                    "\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers" +
                                                    "\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L" +
                                                    "\r\n" +
                                                    "\r\nN100 ;X Position of Tool" +
                                                    "\r\nG53 X{0}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN200 ;Y Position of Tool" +
                                                    "\r\nG53 Y{1}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN300 ;XY Position of Tool" +
                                                    "\r\nG53 X{2}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN400 ;Z Height " +
                                                    "\r\nG53 Z{3}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN500 ;XY Position with Clearance Added" +
                                                    "\r\nG53 X{4}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN600 ;Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{5} L{6}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{7} L{8}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN800 ;Z Height with L (For Hole Type Rack)" +
                                                    "\r\nG53 Z{9} L{10}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\nN1000",
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Carousel.CarouselYPOS, 
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Carousel.CarouselZPOS, 
                                                    (ATCSetup.Carousel.CarouselXPOS + this.FixedCarousel.DistanceToClear), 
                                                    ATCSetup.Carousel.CarouselXPOS,
                                                    ATCSetup.Speed, 
                                                    (ATCSetup.Carousel.CarouselXPOS + this.FixedCarousel.DistanceToClear), 
                                                    ATCSetup.Speed, 
                                                    ATCSetup.Carousel.CarouselZPOS,
                                                    ATCSetup.Speed);
                    }
                    else if (this.FixedCarousel.ClearingAxis == 2)
                    {
                        // Example for clearing axis 2: carousel Y 15, clearance 3 and Speed 40
                        // give N500 G53 Y18, N600 G53 Y15 L40 and N700 G53 Y18 L40.
                        macro = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool" +
                                                    "\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool" +
                                                    "\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool" +
                                                    "\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool" +
                                                    "\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position" +
                                                    "\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers" +
                                                    "\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers" +
                                                    "\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L" +
                                                    "\r\n" +
                                                    "\r\nN100 ;X Position of Tool" +
                                                    "\r\nG53 X{0}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN200 ;Y Position of Tool" +
                                                    "\r\nG53 Y{1}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN300 ;XY Position of Tool" +
                                                    "\r\nG53 Y{2}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN400 ;Z Height " +
                                                    "\r\nG53 Z{3}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN500 ;XY Position with Clearance Added" +
                                                    "\r\nG53 Y{4}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN600 ;Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 Y{5} L{6}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 Y{7} L{8}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN800 ;Z Height with L (For Hole Type Rack)" +
                                                    "\r\nG53 Z{9} L{10}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\nN1000",
                                                    this.ATCSetup.Carousel.CarouselXPOS,
                                                    this.ATCSetup.Carousel.CarouselYPOS, 
                                                    this.ATCSetup.Carousel.CarouselYPOS, 
                                                    this.ATCSetup.Carousel.CarouselZPOS, 
                                                    (this.ATCSetup.Carousel.CarouselYPOS + this.FixedCarousel.DistanceToClear), 
                                                    this.ATCSetup.Carousel.CarouselYPOS, 
                                                    this.ATCSetup.Speed, 
                                                    (this.ATCSetup.Carousel.CarouselYPOS + this.FixedCarousel.DistanceToClear), 
                                                    this.ATCSetup.Speed,
                                                    this.ATCSetup.Carousel.CarouselZPOS, 
                                                    this.ATCSetup.Speed);
                    }
                    else
                    {
                        // Any other clearing axis keeps the full XY blocks; arguments 7 and 9 take
                        // the carousel Z value and the Z value plus the clearance distance, so the
                        // clearance is applied to Z rather than to X or Y.
                        macro = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool" +
                                                    "\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool" +
                                                    "\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool" +
                                                    "\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool" +
                                                    "\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position" +
                                                    "\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers" +
                                                    "\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers" +
                                                    "\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L" +
                                                    "\r\n" +
                                                    "\r\nN100 ;X Position of Tool" +
                                                    "\r\nG53 X{0}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN200 ;Y Position of Tool" +
                                                    "\r\nG53 Y{1}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN300 ;XY Position of Tool" +
                                                    "\r\nG53 X{2}Y{3}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN400 ;Z Height " +
                                                    "\r\nG53 Z{4}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN500 ;XY Position with Clearance Added" +
                                                    "\r\nG53 X{5}Y{6}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN600 ;Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{7} L{8}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{9} L{10}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN800 ;Z Height with L (For Hole Type Rack)" +
                                                    "\r\nG53 Z{11} L{12}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\nN1000",
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Carousel.CarouselYPOS, 
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Carousel.CarouselYPOS, 
                                                    ATCSetup.Carousel.CarouselZPOS, 
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Carousel.CarouselYPOS, 
                                                    ATCSetup.Carousel.CarouselZPOS, 
                                                    ATCSetup.Speed, 
                                                    (ATCSetup.Carousel.CarouselZPOS + this.FixedCarousel.DistanceToClear), 
                                                    ATCSetup.Speed, 
                                                    ATCSetup.Carousel.CarouselZPOS, 
                                                    ATCSetup.Speed);
                    }
                }
                else if (this.FixedCarousel.ClearingAxis == 1)
                {
                    // Without MoveOnlyClearanceAndZAxis, clearing axis 1 uses full XY blocks and
                    // adds the clearance to X in blocks 500 and 700, the same layout as the
                    // rack-mount macro with carousel values.
                    macro = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool" +
                                                    "\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool" +
                                                    "\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool" +
                                                    "\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool" +
                                                    "\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position" +
                                                    "\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers" +
                                                    "\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers" +
                                                    "\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L" +
                                                    "\r\n" +
                                                    "\r\nN100 ;X Position of Tool" +
                                                    "\r\nG53 X{0}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN200 ;Y Position of Tool" +
                                                    "\r\nG53 Y{1}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN300 ;XY Position of Tool" +
                                                    "\r\nG53 X{2}Y{3}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN400 ;Z Height " +
                                                    "\r\nG53 Z{4}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN500 ;XY Position with Clearance Added" +
                                                    "\r\nG53 X{5}Y{6}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN600 ;Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{7} L{8}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{9} L{10}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN800 ;Z Height with L (For Hole Type Rack)" +
                                                    "\r\nG53 Z{11} L{12}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\nN1000",
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Carousel.CarouselYPOS,
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Carousel.CarouselYPOS, 
                                                    ATCSetup.Carousel.CarouselZPOS,
                                                    (ATCSetup.Carousel.CarouselXPOS + this.FixedCarousel.DistanceToClear), 
                                                    ATCSetup.Carousel.CarouselYPOS, 
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Speed, 
                                                    (ATCSetup.Carousel.CarouselXPOS + this.FixedCarousel.DistanceToClear), 
                                                    ATCSetup.Speed, 
                                                    ATCSetup.Carousel.CarouselZPOS,
                                                    ATCSetup.Speed);
                }
                else if (this.FixedCarousel.ClearingAxis == 2)
                {
                    // Clearing axis 2 adds the clearance to Y in blocks 500 and 700, and blocks
                    // 600 and 700 move Y; example Y 15 and clearance 3 give N500 G53 X{carousel
                    // X}Y18.
                    macro = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool" +
                                                    "\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool" +
                                                    "\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool" +
                                                    "\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool" +
                                                    "\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position" +
                                                    "\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers" +
                                                    "\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers" +
                                                    "\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L" +
                                                    "\r\n" +
                                                    "\r\nN100 ;X Position of Tool" +
                                                    "\r\nG53 X{0}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN200 ;Y Position of Tool" +
                                                    "\r\nG53 Y{1}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN300 ;XY Position of Tool" +
                                                    "\r\nG53 X{2}Y{3}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN400 ;Z Height " +
                                                    "\r\nG53 Z{4}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN500 ;XY Position with Clearance Added" +
                                                    "\r\nG53 X{5}Y{6}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN600 ;Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 Y{7} L{8}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 Y{9} L{10}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN800 ;Z Height with L (For Hole Type Rack)" +
                                                    "\r\nG53 Z{11} L{12}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\nN1000",
                                                    ATCSetup.Carousel.CarouselXPOS,
                                                    ATCSetup.Carousel.CarouselYPOS,
                                                    ATCSetup.Carousel.CarouselXPOS,
                                                    ATCSetup.Carousel.CarouselYPOS,
                                                    ATCSetup.Carousel.CarouselZPOS, 
                                                    ATCSetup.Carousel.CarouselXPOS,
                                                    (ATCSetup.Carousel.CarouselYPOS + this.FixedCarousel.DistanceToClear), 
                                                    ATCSetup.Carousel.CarouselYPOS,
                                                    ATCSetup.Speed, 
                                                    (ATCSetup.Carousel.CarouselYPOS + this.FixedCarousel.DistanceToClear), 
                                                    ATCSetup.Speed, 
                                                    ATCSetup.Carousel.CarouselZPOS, 
                                                    ATCSetup.Speed);
                }
                else
                {
                    // Any other clearing axis uses the same argument layout as the move-only
                    // fallback above, with the clearance added to the carousel Z value.
                    macro = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool" +
                                                    "\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool" +
                                                    "\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool" +
                                                    "\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool" +
                                                    "\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position" +
                                                    "\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers" +
                                                    "\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers" +
                                                    "\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L" +
                                                    "\r\n" +
                                                    "\r\nN100 ;X Position of Tool" +
                                                    "\r\nG53 X{0}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN200 ;Y Position of Tool" +
                                                    "\r\nG53 Y{1}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN300 ;XY Position of Tool" +
                                                    "\r\nG53 X{2}Y{3}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN400 ;Z Height " +
                                                    "\r\nG53 Z{4}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN500 ;XY Position with Clearance Added" +
                                                    "\r\nG53 X{5}Y{6}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN600 ;Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{7} L{8}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)" +
                                                    "\r\nG53 X{9} L{10}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\n" +
                                                    "\r\nN800 ;Z Height with L (For Hole Type Rack)" +
                                                    "\r\nG53 Z{11} L{12}" +
                                                    "\r\nGOTO 1000" +
                                                    "\r\nN1000",
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Carousel.CarouselYPOS, 
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Carousel.CarouselYPOS, 
                                                    ATCSetup.Carousel.CarouselZPOS, 
                                                    ATCSetup.Carousel.CarouselXPOS, 
                                                    ATCSetup.Carousel.CarouselYPOS, 
                                                    ATCSetup.Carousel.CarouselZPOS, 
                                                    ATCSetup.Speed, 
                                                    (ATCSetup.Carousel.CarouselZPOS + this.FixedCarousel.DistanceToClear), 
                                                    ATCSetup.Speed,
                                                    ATCSetup.Carousel.CarouselZPOS, 
                                                    ATCSetup.Speed);
                }

                // As for the bin macros, GetBytes writes the text without a byte-order mark.
                byte[] fileBytes = new UTF8Encoding(true).GetBytes(macro);
                fileStream.Write(fileBytes, 0, fileBytes.Length);
            }

        }
        /// <summary>
        /// Clears every inversion word first so that inputs absent from plcTable end up not
        /// inverted, then sets each input through the skin's PLC interface.
        /// </summary>
        private void SetPlcInputInversion(Plc.Configuration.Manager plcTable)
        {
            // Without this step, bits set by an earlier save for inputs no longer in plcTable
            // would remain in the parameters.
            ClearInputInversions();
            foreach (var input in plcTable.Inputs)
            {
                // Only NormallyOpen maps to NORMAL; every other State value is written as
                // INVERTED.
                var state = input.State == InputType.NormallyOpen ? CentroidAPI.CNCPipe.Plc.InversionState.NORMAL : CentroidAPI.CNCPipe.Plc.InversionState.INVERTED;
                MainWindow.skin.plc.SetInputInversionState(input.IONumber, state);               
            }
        }

        /// <summary>
        /// Builds six limit-override words, one per block of 16 inputs, with a bit set for every
        /// input used as an axis limit, then writes them to six parameters. Both limit columns, 0
        /// and 1, of every axis are read; the home columns are not.
        /// </summary>
        private void SetupLimitOverride()
        {
            int axisIndex;
            int input;
            var limitWord1 = 0;
            var limitWord2 = 0;
            var limitWord3 = 0;
            var limitWord4 = 0;
            var limitWord5 = 0;
            var limitWord6 = 0;

            foreach (var axis in Axes)
            {
                axisIndex = axis.AxisNumber - 1;
                // dirIndex 0 and 1 are the positive and negative limit columns of HomeLimitTable.
                for (var dirIndex = 0; dirIndex < 2; dirIndex++)
                {
                    // When HomeLimitAll is selected its single input replaces every slot, so the
                    // same bit is set twelve times at most and only once in effect.
                    input = Plc.Definitions.IsSelected("HomeLimitAll")
                        ? Plc.Definitions.FindIONumber("HomeLimitAll")
                        : HomeLimitTable[axisIndex, dirIndex];
                    // Inputs outside 1 to 96, such as 0 for no input or the 71000 value written by
                    // the all-axis limit helpers, set no bit in any word.
                    if (input >= 1 && input <= 16)
                    {
                        limitWord1 = GeneralUtils.ModifyBit(limitWord1, input, true);
                    }
                    else if (input >= 17 && input <= 32)
                    {
                        // Each block is rebased to 1 to 16 so every word uses the same bit
                        // positions; for example input 20 becomes 4 in the second word and input
                        // 81 becomes 1 in the sixth.
                        input = input - 17 + 1;
                        limitWord2 = GeneralUtils.ModifyBit(limitWord2, input, true);
                    }
                    else if (input >= 33 && input <= 48)
                    {
                        input = input - 33 + 1;
                        limitWord3 = GeneralUtils.ModifyBit(limitWord3, input, true);
                    }
                    else if (input >= 49 && input <= 64)
                    {
                        input = input - 49 + 1;
                        limitWord4 = GeneralUtils.ModifyBit(limitWord4, input, true);
                    }
                    else if (input >= 65 && input <= 80)
                    {
                        input = input - 65 + 1;
                        limitWord5 = GeneralUtils.ModifyBit(limitWord5, input, true);
                    }
                    else if (input >= 81 && input <= 96)
                    {
                        input = input - 81 + 1;
                        limitWord6 = GeneralUtils.ModifyBit(limitWord6, input, true);
                    }
                }
            }

            // Example of the shift: input 20 set bit 4 of limitWord2, value 16, which becomes bit
            // 3, value 8.
            limitWord1 >>= 1; // We need to shift by 1 so the numbers are 0-15
            limitWord2 >>= 1;
            limitWord3 >>= 1;
            limitWord4 >>= 1;
            limitWord5 >>= 1;
            limitWord6 >>= 1;

            // The words go out in input order: the first to the base limit parameter, the other
            // five to the five further limit parameters that follow it in the list below.
            GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_LIMITS, limitWord1);
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_1, limitWord2);
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_2, limitWord3);
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_3, limitWord4);
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_4, limitWord5);
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_5, limitWord6);
        }

        /// <summary>
        /// Gives every axis that has no home input yet the HomeAll input, in the column of its
        /// homing direction. Slots already filled by per-axis home definitions are kept.
        /// </summary>
        private void UpdateForHomeAll(List<Definition> boundaries, int i)
        {
            for (var j = 0; j < Axes.Count; j++)
            {
                // Axes labelled N are skipped unless their number equals MasterAxisPairingValue
                // and either 4th- or 5th-axis pairing is enabled. Example: master value 1 with
                // 4th-axis pairing on keeps row 0 even when it is labelled N.
                if ((PairedAxes.MasterAxisPairingValue != j + 1 || !PairedAxes.Is4thAxisPairingEnabled) &&
                    (PairedAxes.MasterAxisPairingValue != j + 1 || !PairedAxes.Is5thAxisPairingEnabled) &&
                    Axes[j].Label == 'N')
                {
                    continue;
                }

                // Only an empty slot is filled, so the order in UpdateHomeLimitTable decides
                // whether a per-axis definition already claimed it.
                if (HomeLimitTable[j, (int)Axes[j].HomingDirection + 2] == 0)
                {
                    HomeLimitTable[j, (int)Axes[j].HomingDirection + 2] = boundaries[i].IONumber;
                }
            }
        }

        /// <summary>
        /// Overwrites both limit columns of every axis, including axes labelled N. With
        /// assignLimitToPLCMemBit true the value is 71000, the same value AxisHomingData.Load
        /// checks for when it sets LimitAllSwitchState; otherwise it is the LimitAll definition's
        /// IO number.
        /// </summary>
        private void UpdateForLimitAll(List<Definition> boundaries, int i, bool assignLimitToPLCMemBit)
        {
            for (var j = 0; j < Axes.Count; j++)
            {
                // Unlike the home helpers, existing limit slots are overwritten rather than filled
                // only when empty.
                if (assignLimitToPLCMemBit)
                {
                    HomeLimitTable[j, 0] = 71000;
                    HomeLimitTable[j, 1] = 71000;
                }
                else
                {
                    HomeLimitTable[j, 0] = boundaries[i].IONumber;
                    HomeLimitTable[j, 1] = boundaries[i].IONumber;
                }
            }
        }

        /// <summary>
        /// Home slots are filled as in UpdateForHomeAll, and both limit columns become 71000 for
        /// every axis that is not skipped. Axes skipped by the label check keep whatever limits
        /// were already in the table.
        /// </summary>
        private void UpdateForHomeLimitAll(List<Definition> boundaries, int i)
        {
            for (var j = 0; j < Axes.Count; j++)
            {
                if ((PairedAxes.MasterAxisPairingValue != j + 1 || !PairedAxes.Is4thAxisPairingEnabled) &&
                    (PairedAxes.MasterAxisPairingValue != j + 1 || !PairedAxes.Is5thAxisPairingEnabled) &&
                    Axes[j].Label == 'N')
                {
                    continue;
                }

                if (HomeLimitTable[j, (int)Axes[j].HomingDirection + 2] == 0)
                {
                    HomeLimitTable[j, (int)Axes[j].HomingDirection + 2] = boundaries[i].IONumber;
                }
                // The limits are overwritten unconditionally, even when per-axis limit definitions
                // were written earlier.
                HomeLimitTable[j, 0] = 71000;
                HomeLimitTable[j, 1] = 71000;
            }
        }

        /// <summary>
        /// Tool-changer page. It holds one sub-object per changer kind; Load reads all of them,
        /// while Save writes only the fields of the chosen AtcType. Speed is not a controller
        /// parameter: LoadRackMountBinData reads it from RackMountBin.xml and SaveRackMountBinData
        /// writes it back there.
        /// </summary>
        public class ATCSetupData : IPageData
        {
            private readonly Data data;
            /// <summary>
            /// Template macros that SaveM6Func copies over the live macro names below; every path
            /// is relative to the working directory.
            /// </summary>
            private const string MillRouterUniversalM6 = ".\\resources\\ATC\\Universal\\mfunc6.mac";
            private const string MillRouterFixedCarouselM6 = ".\\resources\\ATC\\FixedCarousel\\mfunc6.mac";
            private const string LatheUniversalM6 = ".\\resources\\ATC\\Universal\\cnctch.mac";
            private const string LatheDefaultM6 = ".\\resources\\ATC\\Default\\cnctch.mac";
            /// <summary>
            /// Live macro names overwritten by SaveM6Func; the mill and router name is also deleted
            /// when no changer is chosen.
            /// </summary>
            private const string MillRouterM6 = ".\\mfunc6.mac";
            private const string LatheM6 = ".\\cnctch.mac";

            public ATCTypes AtcType { get; set; }
            public bool CustomToolChangeMacro { get; set; }
            public int NumberofBins { get; set; }
            public RackMountData RackMount { get; set; }
            public CarouselData Carousel { get; set; }
            public AxisDrivenTurrentData AxisDrivenTurret { get; set; }
            public CounterTurretData CounterTurret { get; set; }
            public TimeTurretData TimeTurret { get; set; }
            public GreyCodeData GreyCode { get; set; }

            /// <summary>
            /// Set from RackMountBin.xml before Load runs, then copied into RackMount.Speed and
            /// Carousel.Speed by Load.
            /// </summary>
            public double Speed { get; set; }
            public ATCSetupData(Data data)
            {
                this.data = data;
                RackMount = new RackMountData();
                Carousel = new CarouselData();
                AxisDrivenTurret = new AxisDrivenTurrentData();
                CounterTurret = new CounterTurretData();
                TimeTurret = new TimeTurretData();
                GreyCode = new GreyCodeData();
            }

            /// <summary>
            /// Raw ATC_TYPE value kept so Load can map it to AtcType.
            /// </summary>
            private int atctypes;
            /// <summary>
            /// Tool-bit values read from the parameters starting at raw number 831. The array is
            /// allocated by Load, so Save for the grey-code types needs Load to have run first.
            /// </summary>
            public int[] ToolBits;

        /// <summary>
        /// Reads every changer kind's settings regardless of AtcType, so switching types on the
        /// page shows loaded values for the new type.
        /// </summary>
        public void Load()
        {
            // Sized by Constants.RackMountBins and filled at the end of Load.
            ToolBits = new int[Constants.RackMountBins];
            RackMount.HoldingConfig = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.RTC_RACK_MOUNT_HOLDING_CONFIG));
            RackMount.ToolLengthMethod = (RackMountToolLengthMethod) Convert.ToInt32(GeneralUtils.GetParameterValue(CNC12Parameters.RTC_RACK_MOUNT_TOOL_LENGTH_METHOD));
            // The carousel position is G30 reference point axes 1 to 3.
            this.Carousel.CarouselXPOS = GeneralUtils.GetWorkpieceReferencePoint(ReferencePoints.G30, 1);
            this.Carousel.CarouselYPOS = GeneralUtils.GetWorkpieceReferencePoint(ReferencePoints.G30, 2);
                // The same G30 Z value fills both ZHeightFlyover and CarouselZPOS; Save writes
                // whichever belongs to the chosen type back to G30 Z.
                RackMount.ZHeightFlyover = this.Carousel.CarouselZPOS = GeneralUtils.GetWorkpieceReferencePoint(ReferencePoints.G30, 3);
            atctypes = Convert.ToInt32(GeneralUtils.GetParameterValue(CNC12Parameters.ATC_TYPE));
            CounterTurret.WaitTime = GeneralUtils.GetParameterValue(CNC12Parameters.TIME_DELAY_TO_START);
            // One parameter feeds both GreyCode and CounterTurret TimetoReverse; on Save each of
            // those types writes its own copy back to the same parameter.
            GreyCode.TimetoReverse = CounterTurret.TimetoReverse = GeneralUtils.GetParameterValue(CNC12Parameters.TIME_DELAY_BEFORE_REVERSE);
            TimeTurret.TimeperPos = GeneralUtils.GetParameterValue(CNC12Parameters.TIME_PER_TOOL_POSITION);
            GreyCode.FaultTime = GeneralUtils.GetParameterValue(CNC12Parameters.TIME_TO_FAULT);
            GreyCode.ReverseTime = GeneralUtils.GetParameterValue(CNC12Parameters.TIME_TO_REVERSE);
            CustomToolChangeMacro = MainWindow.wizardSettings.CustomToolChangeMacro;
            Carousel.SkipFirstCount = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.SKIP_FIRST_COUNT_CAROUSEL_REVERSAL));
            AxisDrivenTurret.TravelPastDistance = GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_DRIVEN_TURRET_TRAVEL_PAST_DISTANCE);
            AxisDrivenTurret.TravelBehindDistance = GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_DRIVEN_TURRET_TRAVEL_BEHIND_DISTANCE);

            // FindAxiswithLabel returns a zero-based index, so case 0 means Axis1. Bit 9 of that
            // axis's parameter value gives HideAxisFromDRO, and no A axis gives false.
            var axis = GeneralUtils.FindAxiswithLabel('A');
            switch (axis)
            {
                case 0: AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis1.AxisParamValue, 9); break;
                case 1: AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis2.AxisParamValue, 9); break;
                case 2: AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis3.AxisParamValue, 9); break;
                case 3: AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis4.AxisParamValue, 9); break;
                case 4: AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis5.AxisParamValue, 9); break;
                case 5: AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis6.AxisParamValue, 9); break;
                default: AxisDrivenTurret.HideAxisFromDRO = false; break;
            }

            // Speed must already be set; LoadFromCncSoftware ensures this on mill and router by
            // loading the rack-mount XML before the pages. Elsewhere it keeps its current value, 0
            // for a new object.
            RackMount.Speed = this.Speed;
            Carousel.Speed = this.Speed;

            // A stored value matching no listed ATCTypes member leaves AtcType as it was before
            // this Load.
            if (atctypes == (int)ATCTypes.NONE)
                AtcType = ATCTypes.NONE;
            else if (atctypes == (int)ATCTypes.Carousel)
                AtcType = ATCTypes.Carousel;
            else if (atctypes == (int)ATCTypes.CounterTurret)
                AtcType = ATCTypes.CounterTurret;
            else if (atctypes == (int)ATCTypes.GreyCode2)
                AtcType = ATCTypes.GreyCode2;
            else if (atctypes == (int)ATCTypes.GreyCode1)
                AtcType = ATCTypes.GreyCode1;
            else if (atctypes == (int)ATCTypes.TimeTurret)
                AtcType = ATCTypes.TimeTurret;
            else if (atctypes == (int)ATCTypes.AxisDrivenTurret)
                AtcType = ATCTypes.AxisDrivenTurret;
            else if (atctypes == (int)ATCTypes.RackMount)
                AtcType = ATCTypes.RackMount;

            // The maximum bin count is read as a plain integer and written back unchanged by Save.
            NumberofBins = Convert.ToInt32(GeneralUtils.GetParameterValue(CNC12Parameters.ATC_MAX_BINS_PARM));

                // Reads Constants.RackMountBins tool-bit parameters starting at raw number 831;
                // index i reads parameter 831 + i.
                for (var i = 0; i < Constants.RackMountBins; i++)
                {
                    ToolBits[i] = Convert.ToInt32(GeneralUtils.GetParameterValue((CNC12Parameters)(831 + i)));
                }
            }

            /// <summary>
            /// The maximum bin count is always written. With a custom tool-change macro the
            /// installed flag and the NONE reset are left alone, but a type other than NONE still
            /// writes its own parameters below; only SaveM6Func is skipped entirely.
            /// </summary>
            public void Save()
            {
                // Written before any type-specific step and whatever the chosen type.
                GeneralUtils.SetParameterValue(CNC12Parameters.ATC_MAX_BINS_PARM, NumberofBins);

                //None
                if (AtcType != ATCTypes.NONE)
                {
                    // Any real changer type marks a tool changer as installed unless the macro is
                    // custom.
                    if (!CustomToolChangeMacro)
                        GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_CHANGER_INSTALLED_PARM, 1);
                }
                else
                {
                    // Choosing NONE resets the installed flag, the type and the enhanced flag
                    // together, again only without a custom macro.
                    if (!CustomToolChangeMacro)
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_CHANGER_INSTALLED_PARM, 0);
                        GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, (int)ATCTypes.NONE);
                        GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, 0);
                    }
                }
                
                // Each branch writes ATC_TYPE for its own type, so the stored type follows AtcType
                // even with a custom macro.
                if (AtcType == ATCTypes.RackMount) // Rack Mount
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, (int)ATCTypes.RackMount);
                    GeneralUtils.SetParameterValue(CNC12Parameters.RTC_RACK_MOUNT_HOLDING_CONFIG, Convert.ToDouble(RackMount.HoldingConfig));
                    GeneralUtils.SetParameterValue(CNC12Parameters.RTC_RACK_MOUNT_TOOL_LENGTH_METHOD, Convert.ToDouble(RackMount.ToolLengthMethod));
                    GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G30, 3, RackMount.ZHeightFlyover);
                    // The enhanced flag is 1 only when no tool-length method is chosen; any other
                    // method writes 0.
                    if (RackMount.ToolLengthMethod == RackMountToolLengthMethod.NONE)
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, 1);
                    }
                    else
                    { 
                        GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, 0);
                    }
                }
                else if (AtcType == ATCTypes.Carousel) // Fixed Carousel
                {
                    // Stored as 1 or 0 from the boolean.
                    if (Carousel.SkipFirstCount)
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.SKIP_FIRST_COUNT_CAROUSEL_REVERSAL, 1);
                    }
                    else
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.SKIP_FIRST_COUNT_CAROUSEL_REVERSAL, 0);
                    }

                    GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, (int)ATCTypes.Carousel);
                    GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, 1);
                    // The carousel XYZ goes back to G30 reference point axes 1 to 3, the same
                    // source Load reads, so the carousel Z value overwrites any rack-mount flyover
                    // height.
                    GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G30, 1, Carousel.CarouselXPOS);
                    GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G30, 2, Carousel.CarouselYPOS);
                    GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G30, 3, Carousel.CarouselZPOS);
                }
                else if (AtcType == ATCTypes.AxisDrivenTurret) // Axis Driven Turret
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, (int)ATCTypes.AxisDrivenTurret);
                    GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_DRIVEN_TURRET_TRAVEL_PAST_DISTANCE, AxisDrivenTurret.TravelPastDistance);
                    GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_DRIVEN_TURRET_TRAVEL_BEHIND_DISTANCE, AxisDrivenTurret.TravelBehindDistance);
                }
                else if (AtcType == ATCTypes.CounterTurret) // Counter Driven Turret
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, (int)ATCTypes.CounterTurret);
                    GeneralUtils.SetParameterValue(CNC12Parameters.TIME_DELAY_TO_START, CounterTurret.WaitTime);
                    GeneralUtils.SetParameterValue(CNC12Parameters.TIME_DELAY_BEFORE_REVERSE, CounterTurret.TimetoReverse);
                }
                else if (AtcType == ATCTypes.TimeTurret) // Time Driven Turret
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, (int)ATCTypes.TimeTurret);
                    GeneralUtils.SetParameterValue(CNC12Parameters.TIME_PER_TOOL_POSITION, TimeTurret.TimeperPos);
                }
                else if (AtcType == ATCTypes.GreyCode1) // Grey Code 1
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, (int)ATCTypes.GreyCode1);
                    GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, 1);
                    GeneralUtils.SetParameterValue(CNC12Parameters.TIME_TO_FAULT, GreyCode.FaultTime);
                    GeneralUtils.SetParameterValue(CNC12Parameters.TIME_DELAY_BEFORE_REVERSE, GreyCode.TimetoReverse);

                    // Grey-code tool bits go back to the parameters from 831 on, one per entry,
                    // for Constants.ToolBitCount entries.
                    for (var i = 0; i < Constants.ToolBitCount; i++)
                    {
                        GeneralUtils.SetParameterValue((CNC12Parameters)(831 + i), ToolBits[i]);
                    }
                }
                else if (AtcType == ATCTypes.GreyCode2) // Grey Code 2
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, (int)ATCTypes.GreyCode2);
                    GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, 1);
                    GeneralUtils.SetParameterValue(CNC12Parameters.TIME_TO_REVERSE, GreyCode.ReverseTime);
                    GeneralUtils.SetParameterValue(CNC12Parameters.TIME_TO_FAULT, GreyCode.FaultTime);
                    GeneralUtils.SetParameterValue(CNC12Parameters.TIME_DELAY_BEFORE_REVERSE, GreyCode.TimetoReverse);

                    for (var i = 0; i < Constants.ToolBitCount; i++)
                    {
                        GeneralUtils.SetParameterValue((CNC12Parameters)(831 + i), ToolBits[i]);
                    }
                }

                // The custom-macro flag is kept in wizard settings rather than in a controller
                // parameter, and it is stored before the macro step that it controls.
                MainWindow.wizardSettings.CustomToolChangeMacro = CustomToolChangeMacro;
                if (!CustomToolChangeMacro)
                    SaveM6Func();
            }

            /// <summary>
            /// Installs the tool-change macro matching AtcType by copying a template over the live
            /// name, overwriting any existing file; a missing template makes File.Copy throw. Rack
            /// mount and carousel both choose their template from
            /// data.FixedCarousel.IsFixedCarousel.
            /// </summary>
            private void SaveM6Func()
            {
                switch (AtcType)
                {
                    case ATCTypes.NONE:
                        // File.Delete does not throw when the file is absent, so choosing NONE
                        // twice is harmless; lathe setups then restore the default lathe macro.
                        File.Delete(MillRouterM6);
                        if (MainWindow.mainWindow.IsLathe)
                            File.Copy(LatheDefaultM6, LatheM6, true);
                        break;
                    case ATCTypes.RackMount:
                    case ATCTypes.Carousel:
                        // A non-fixed carousel and every rack mount with IsFixedCarousel false get
                        // the universal mill/router template.
                        if (!data.FixedCarousel.IsFixedCarousel)
                            File.Copy(MillRouterUniversalM6, MillRouterM6, true);
                        else
                            File.Copy(MillRouterFixedCarouselM6, MillRouterM6, true);
                        break;
                    case ATCTypes.AxisDrivenTurret:
                    case ATCTypes.CounterTurret:
                    case ATCTypes.TimeTurret:
                    case ATCTypes.GreyCode1:
                    case ATCTypes.GreyCode2:
                        // All turret and grey-code types share one lathe template.
                        File.Copy(LatheUniversalM6, LatheM6, true);
                        break;
                }
            }

            /// <summary>
            /// Rack-mount settings; HoldingConfig and ToolLengthMethod are parameters, while
            /// ZHeightFlyover shares the G30 Z value with the carousel.
            /// </summary>
            public class RackMountData
            {
                public bool HoldingConfig { get; set; }
                public RackMountToolLengthMethod ToolLengthMethod { get; set; }
                /// <summary>
                /// Loaded from the same G30 Z as CarouselZPOS and written back there only when the
                /// rack mount is the chosen type.
                /// </summary>
                public double ZHeightFlyover { get; set; }
                public double Speed { get; set; }
            }

            /// <summary>
            /// Fixed-carousel settings; the three positions are G30 reference point axes 1 to 3 and
            /// are also the source of the fixed-carousel macro.
            /// </summary>
            public class CarouselData
            {
                public bool SkipFirstCount { get; set; }
                public double CarouselXPOS { get; set; }
                public double CarouselYPOS { get; set; }
                public double CarouselZPOS { get; set; }
                public double Speed { get; set; }
            }

            /// <summary>
            /// Axis-driven turret distances plus a display flag derived from bit 9 of the A axis's
            /// parameter value.
            /// </summary>
            public class AxisDrivenTurrentData
            {
                public double TravelPastDistance { get; set; }
                public double TravelBehindDistance { get; set; }
                public bool HideAxisFromDRO { get; set; }
            }

            /// <summary>
            /// Counter turret timing; TimetoReverse shares its parameter with
            /// GreyCodeData.TimetoReverse.
            /// </summary>
            public class CounterTurretData
            {
                public double WaitTime { get; set; }
                public double TimetoReverse { get; set; }
            }

            /// <summary>
            /// Time-driven turret: a single time per tool position.
            /// </summary>
            public class TimeTurretData
            {
                public double TimeperPos { get; set; }
            }

            /// <summary>
            /// Grey-code timing; the TimetoReverse value is written to the same parameter as the
            /// counter turret's.
            /// </summary>
            public class GreyCodeData
            {
                public double TimetoReverse { get; set; }
                public double ReverseTime { get; set; }
                public double FaultTime { get; set; }
            }
        }

        /// <summary>
        /// Sixteen aux key values, each held in its own parameter and copied as read, with one
        /// exception for Aux10 on Save.
        /// </summary>
        public class AuxKeysData : IPageData
        {
            public double Aux1 { get; set; }
            public double Aux2 { get; set; }
            public double Aux3 { get; set; }
            public double Aux4 { get; set; }
            public double Aux5 { get; set; }
            public double Aux6 { get; set; }
            public double Aux7 { get; set; }
            public double Aux8 { get; set; }
            public double Aux9 { get; set; }
            public double Aux10 { get; set; }
            public double Aux11 { get; set; }
            public double Aux12 { get; set; }
            public double Aux13 { get; set; }
            public double Aux14 { get; set; }
            public double Aux15 { get; set; }
            public double Aux16 { get; set; }

            /// <summary>
            /// Each Aux value is read as a double straight from its parameter.
            /// </summary>
            public void Load()
            {
                Aux1 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_KEY_FUNC_BASE_PARM);
                Aux2 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_2_KEY_FUNC_PARM);
                Aux3 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_3_KEY_FUNC_PARM);
                Aux4 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_4_KEY_FUNC_PARM);
                Aux5 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_5_KEY_FUNC_PARM);
                Aux6 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_6_KEY_FUNC_PARM);
                Aux7 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_7_KEY_FUNC_PARM);
                Aux8 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_8_KEY_FUNC_PARM);
                Aux9 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_9_KEY_FUNC_PARM);
                Aux10 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_10_KEY_FUNC_PARM);
                Aux11 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_11_KEY_FUNC_PARM);
                Aux12 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_12_KEY_FUNC_PARM);
                Aux13 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_13_KEY_FUNC_PARM);
                Aux14 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_14_KEY_FUNC_PARM);
                Aux15 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_15_KEY_FUNC_PARM);
                Aux16 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_16_KEY_FUNC_PARM);
            }

            /// <summary>
            /// Writes the sixteen values back in order; only Aux10 can differ from the page value.
            /// </summary>
            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_KEY_FUNC_BASE_PARM, Aux1);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_2_KEY_FUNC_PARM, Aux2);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_3_KEY_FUNC_PARM, Aux3);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_4_KEY_FUNC_PARM, Aux4);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_5_KEY_FUNC_PARM, Aux5);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_6_KEY_FUNC_PARM, Aux6);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_7_KEY_FUNC_PARM, Aux7);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_8_KEY_FUNC_PARM, Aux8);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_9_KEY_FUNC_PARM, Aux9);
                // With 4th-axis pairing enabled, Aux10 is written as 7511 regardless of the page
                // value, through SetMachineParameter directly; the in-memory Aux10 is left
                // unchanged, so the page still shows the user's value.
                var aux10 = MainWindow.data.PairedAxes.Is4thAxisPairingEnabled ? 7511 : Aux10;
                MainWindow.skin.parameter.SetMachineParameter((int)CNC12Parameters.AUX_10_KEY_FUNC_PARM, aux10);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_11_KEY_FUNC_PARM, Aux11);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_12_KEY_FUNC_PARM, Aux12);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_13_KEY_FUNC_PARM, Aux13);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_14_KEY_FUNC_PARM, Aux14);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_15_KEY_FUNC_PARM, Aux15);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_16_KEY_FUNC_PARM, Aux16);
            }
        }

        /// <summary>
        /// Homing page: park macro use, home file type, the no-home flag, the power-up homing type
        /// and whether the limit-all memory value is in use.
        /// </summary>
        public class AxisHomingData : IPageData
        {
            /// <summary>
            /// Needed so Load can read the limits of every axis of the owning Data.
            /// </summary>
            private Data _parentData;
            public HomeFileType HomingFileType { get; set; }
            public HomeType HomingType { get; set; }
            public bool IsSimpleHomeActivated { get; set; }
            public bool UseParkMacro { get; set; }
            public bool NoHomeUsed { get; set; }
            /// <summary>
            /// Read by UpdateHomeLimitTable to choose between 71000 and the LimitAll input; not
            /// written by Save.
            /// </summary>
            public bool LimitAllSwitchState { get; set; }
            public List<Axis> Axes { get; set; } = new List<Axis>();

            public AxisHomingData(Data parentData)
            {
                _parentData = parentData;
            }

            /// <summary>
            /// Loads the page fields, then derives LimitAllSwitchState from the limits currently
            /// stored for every axis.
            /// </summary>
            public void Load()
            {
                // The park macro counts as used when either the park parameter or parameter 59 is
                // nonzero; Save writes only the park parameter.
                var useHomeMacro = Convert.ToBoolean(GeneralUtils.GetParameterValue(59));
                UseParkMacro = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.PARK_BUTTON_FUNC_PARM)) || useHomeMacro;
                // The stored value is cast straight to the enum; no range check is made.
                HomingFileType = (HomeFileType) (int) GeneralUtils.GetParameterValue(CNC12Parameters.HOME_FILE_TYPE);
                // NoHomeUsed is bit 0 of the shared home-and-WCS parameter.
                NoHomeUsed = GeneralUtils.IsBitSet((int) GeneralUtils.GetParameterValue(CNC12Parameters.HOME_AND_WCS_PARM), 0);
                LoadMachineHomingType();

                // LimitAllSwitchState is true only when every axis reads 71000 for both its
                // positive and negative limit, the value UpdateForLimitAll writes when this flag
                // is set; an empty axis list also gives true.
                var isLimitAllSwitch = true;
                foreach (var axis in _parentData.Axes)
                {
                    // The enum name is built from the number, so AxisNumber 3 gives AXIS_3;
                    // Enum.Parse throws when no such member exists.
                    var enumAxis = (CentroidAPI.CNCPipe.Axes) Enum.Parse(typeof(CentroidAPI.CNCPipe.Axes), "AXIS_" + axis.AxisNumber);
                    MainWindow.skin.axis.GetLimit(enumAxis, CentroidAPI.CNCPipe.Axis.Direction.POSITIVE, out double positiveLimit);
                    MainWindow.skin.axis.GetLimit(enumAxis, CentroidAPI.CNCPipe.Axis.Direction.NEGATIVE, out double negativeLimit);

                    // The loop stops at the first axis with a different value on either side.
                    if (positiveLimit != 71000 || negativeLimit != 71000)
                    {
                        isLimitAllSwitch = false;
                        break;
                    }
                }
                LimitAllSwitchState = isLimitAllSwitch;
            }

            /// <summary>
            /// Writes the page fields; LimitAllSwitchState is not written here and takes effect
            /// only through UpdateHomeLimitTable.
            /// </summary>
            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.PARK_BUTTON_FUNC_PARM, Convert.ToDouble(UseParkMacro));
                GeneralUtils.SetParameterValue(CNC12Parameters.HOME_FILE_TYPE, (int)HomingFileType);
                // Only bit 0 of the shared home-and-WCS parameter changes; TorchPreferencesData
                // changes bit 3 of the same parameter the same way.
                var value = GeneralUtils.ModifyBitOfParameter(NoHomeUsed, (int)CNC12Parameters.HOME_AND_WCS_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.HOME_AND_WCS_PARM, value);
                SaveMachineHomingType();
            }

            /// <summary>
            /// Controller homing types other than switch, jog and reference-mark-with-switch load
            /// as Jog.
            /// </summary>
            private void LoadMachineHomingType()
            {
                MainWindow.skin.state.GetMachineHomeAtPowerUp(out CentroidAPI.CNCPipe.State.HomingType type);
                switch (type)
                {
                    case CentroidAPI.CNCPipe.State.HomingType.SWITCH:
                        HomingType = HomeType.Switch;
                        break;
                    case CentroidAPI.CNCPipe.State.HomingType.JOG:
                        HomingType = HomeType.Jog;
                        break;
                    case CentroidAPI.CNCPipe.State.HomingType.REFERENCE_MARK_HS: //hs - home switch
                        HomingType = HomeType.RefMark_HS;
                        break;
                    default:
                        HomingType = HomeType.Jog;
                        break;
                }
            }

            /// <summary>
            /// HomeType values without a case write nothing, leaving the controller's power-up
            /// homing setting as it was.
            /// </summary>
            private void SaveMachineHomingType()
            {
                switch (HomingType)
                {
                    case HomeType.Switch:
                        MainWindow.skin.state.SetMachineHomeAtPowerUp(CentroidAPI.CNCPipe.State.HomingType.SWITCH);
                        break;
                    case HomeType.Jog:
                        MainWindow.skin.state.SetMachineHomeAtPowerUp(CentroidAPI.CNCPipe.State.HomingType.JOG);
                        break;
                    case HomeType.RefMark_HS:
                        MainWindow.skin.state.SetMachineHomeAtPowerUp(CentroidAPI.CNCPipe.State.HomingType.REFERENCE_MARK_HS);
                        break;
                }
            }
        }

        /// <summary>
        /// Four plain parameters copied as read. The rotary jog increment parameter is also written
        /// by RotaryData, which saves later in DataCollection, so Rotary's value is the one that
        /// remains.
        /// </summary>
        public class AxisConfigData : IPageData
        {
            public double driveDelay { get; set; }
            public double linearJogIncrement { get; set; }
            public double rotaryJogIncrement { get; set; }
            public double chargePump { get; set; }

            /// <summary>
            /// Every field is read as a double with no conversion.
            /// </summary>
            public void Load()
            {
                rotaryJogIncrement = GeneralUtils.GetParameterValue(CNC12Parameters.ROTARY_JOG_INCREMENT_PARM);
                driveDelay = GeneralUtils.GetParameterValue(CNC12Parameters.DRIVE_POWER_ON_DELAY_PARM);
                linearJogIncrement = GeneralUtils.GetParameterValue(CNC12Parameters.BASIC_JOG_INCREMENT_PARM);
                chargePump = GeneralUtils.GetParameterValue(CNC12Parameters.CHARGE_PUMP_PARM);
            }

            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.DRIVE_POWER_ON_DELAY_PARM, driveDelay);
                GeneralUtils.SetParameterValue(CNC12Parameters.BASIC_JOG_INCREMENT_PARM, linearJogIncrement);
                GeneralUtils.SetParameterValue(CNC12Parameters.ROTARY_JOG_INCREMENT_PARM, rotaryJogIncrement);
                GeneralUtils.SetParameterValue(CNC12Parameters.CHARGE_PUMP_PARM, chargePump);
                
            }
        }

        /// <summary>
        /// DB25 output pin map and header choice. AcornDB25Table is created in Load, so Save needs
        /// Load to have run first.
        /// </summary>
        public class DB25SignalData : IPageData
        {
            public Header HeaderSelection { get; set; }

            /// <summary>
            /// Replaced by a new map on every Load, so references held elsewhere do not see later
            /// loads.
            /// </summary>
            public DB25Map AcornDB25Table;

            /// <summary>
            /// The map's enable word and each pin number are read straight from parameters.
            /// </summary>
            public void Load()
            {

                AcornDB25Table = new DB25Map();
                AcornDB25Table.mapEnable = (int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_DB25_MAP_ENABLE_PARAM);

                // Each output pin's PinNumber comes from the parameter its own ParamNumber names,
                // so the map object decides which parameters are read.
                foreach (var pin in AcornDB25Table.outMap)
                {
                    pin.PinNumber = (int)GeneralUtils.GetParameterValue((CNC12Parameters)pin.ParamNumber);
                }
                // Any stored value other than Parallel's reads as MPG.
                HeaderSelection = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_DB25_HEADER_SELECTION_PARM) == (int)Header.Parallel ? Header.Parallel : Header.MPG;
            }

            /// <summary>
            /// Writes the enable word, every pin back to its own parameter and the header choice.
            /// </summary>
            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_DB25_MAP_ENABLE_PARAM, (uint)AcornDB25Table.mapEnable);

                foreach (DB25Pin pin in AcornDB25Table.outMap)
                {
                    GeneralUtils.SetParameterValue(pin.ParamNumber, pin.PinNumber);
                }

                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_DB25_HEADER_SELECTION_PARM, (int) HeaderSelection);
            }
        }

        /// <summary>
        /// Three hardwired MPGs, each with an encoder-port flag, an axis, detents per revolution
        /// and counts per revolution.
        /// </summary>
        public class HardwiredMPGData : IPageData
        {
            public bool MPG1EncoderPort { get; set; }
            public int MPG1Axis { get; set; }
            public double MPG1DetentsPerRev { get; set; }
            public double MPG1CountsPerRev { get; set; }
            public bool MPG2EncoderPort { get; set; }
            public int MPG2Axis { get; set; }
            public double MPG2DetentsPerRev { get; set; }
            public double MPG2CountsPerRev { get; set; }
            public bool MPG3EncoderPort { get; set; }
            public int MPG3Axis { get; set; }
            public double MPG3DetentsPerRev { get; set; }
            public double MPG3CountsPerRev { get; set; }

            /// <summary>
            /// Loads every MPG's settings, including detents and counts for MPGs whose port is off.
            /// </summary>
            public void Load()
            {
                // Each flag is true only when its encoder-input parameter holds that MPG's own
                // number, 1, 2 or 3; the values written when disabled, 15 for MPG1 and 0 for the
                // others, read as false.
                MPG1EncoderPort = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_1_ENCODER_INPUT) == 1;
                MPG2EncoderPort = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_2_ENCODER_INPUT) == 2;
                MPG3EncoderPort = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_3_ENCODER_INPUT) == 3;
                MPG1DetentsPerRev = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_1_MPG_DETENTS);
                MPG2DetentsPerRev = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_2_MPG_DETENTS);
                MPG3DetentsPerRev = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_3_MPG_DETENTS);
                MPG1CountsPerRev = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_1_MPG_COUNTS);
                MPG2CountsPerRev = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_2_MPG_COUNTS);
                MPG3CountsPerRev = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_3_MPG_COUNTS);
                MPG1Axis = (int)GeneralUtils.GetParameterValue(CNC12Parameters.HARDWIRED_MPG_1_AXIS);
                MPG2Axis = (int)GeneralUtils.GetParameterValue(CNC12Parameters.HARDWIRED_MPG_2_AXIS);
                MPG3Axis = (int)GeneralUtils.GetParameterValue(CNC12Parameters.HARDWIRED_MPG_3_AXIS);
            }

            /// <summary>
            /// Writes each MPG's settings when its port is on, otherwise only a disabled input and
            /// axis 0.
            /// </summary>
            public void Save()
            {
                // MPG1 is written only when no USB MPG is chosen and the spindle encoder is off.
                // SpindleSetup and WirelessMpg save earlier in DataCollection, so their final
                // values are seen; otherwise input 15 and axis 0 are written, the same input value
                // WirelessMpgData writes.
                if (MPG1EncoderPort && MainWindow.data.WirelessMpg.UsbMpgType == UsbMpgType.None && !MainWindow.data.SpindleSetup.IsSpindleEncoderEnabled)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_ENCODER_INPUT, 1);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_MPG_DETENTS, MPG1DetentsPerRev);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_MPG_COUNTS, MPG1CountsPerRev);
                    GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_1_AXIS, MPG1Axis);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_ENCODER_INPUT, 15); // 0-7 is X-Z jog, 15 is None for MPG_1_ENCODER_INPUT
                    GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_1_AXIS, 0); // 0 means no Axis is selected for HARDWIRED_MPG_1_AXIS
                }

                // Disabled MPG2 and MPG3 write input 0 and axis 0 and leave their detents and
                // counts as stored.
                if (MPG2EncoderPort)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_2_ENCODER_INPUT, 2);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_2_MPG_DETENTS, MPG2DetentsPerRev);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_2_MPG_COUNTS, MPG2CountsPerRev);
                    GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_2_AXIS, MPG2Axis);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_2_ENCODER_INPUT, 0);
                    GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_2_AXIS, 0); // 0 means no Axis is selected
                }

                if (MPG3EncoderPort)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_3_ENCODER_INPUT, 3);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_3_MPG_DETENTS, MPG3DetentsPerRev);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_3_MPG_COUNTS, MPG3CountsPerRev);
                    GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_3_AXIS, MPG3Axis);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_3_ENCODER_INPUT, 0);
                    GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_3_AXIS, 0); // 0 means no Axis is selected
                }
            }
        }

        /// <summary>
        /// PWM output settings. PWMParam is the options word read in Load and rewritten in Save:
        /// bit 0 inverse, bit 1 the times-ten minimum scaling, bit 2 set when a minimum is given.
        /// </summary>
        public class PWMSetupData : IPageData
        {
            /// <summary>
            /// Holds the options word between Load and Save so the bits not managed here keep their
            /// values.
            /// </summary>
            private double PWMParam;

            public bool isPWMEnabled { get; set; }
            public bool PWMVelocity100 { get; set; }
            public bool isinverseEnabled { get; set; }
            public double PWMFrequency { get; set; }
            public double minimums { get; set; }

            public double LaserCoolingFanDelayTimer { get; set; }

            /// <summary>
            /// Reads the options word, frequency and floor, then derives the display values from
            /// them.
            /// </summary>
            public void Load()
            {
                LaserCoolingFanDelayTimer = GeneralUtils.GetParameterValue(CNC12Parameters.LASER_COOLING_FAN_DELAY_TIMER);
                PWMParam = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PWM_OPTIONS_PARM);
                isinverseEnabled = GeneralUtils.IsBitSet((int)PWMParam, 0);
                PWMVelocity100 = GeneralUtils.IsBitSet((int)PWMParam, 1);
                PWMFrequency = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PWM_FREQUENCY_PARM);
                minimums = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PWM_FLOOR_PARM);
                
                // With bit 1 set the stored floor is shown ten times larger; for example 5 becomes
                // 50, and Save divides by ten again.
                if (PWMVelocity100)
                {
                    minimums = minimums * 10;
                }

                // isPWMEnabled is derived and never saved: true when a frequency is stored.
                if (PWMFrequency == 0)
                    isPWMEnabled = false;
                else
                    isPWMEnabled = true;
                // IsAcornSix or IsHickory always report PWM as enabled, whatever the stored
                // frequency.
                if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                {
                    isPWMEnabled = true;
                }
            }

            /// <summary>
            /// Writes the options word, the floor and the frequency; the frequency comes from
            /// SpindleSetup when a second spindle is enabled.
            /// </summary>
            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.LASER_COOLING_FAN_DELAY_TIMER, LaserCoolingFanDelayTimer);
                // Bits are changed in the word kept from Load, so Save needs Load to have run
                // first for the other bits to survive.
                PWMParam = GeneralUtils.ModifyBit((int)PWMParam, 0, isinverseEnabled);
                PWMParam = GeneralUtils.ModifyBit((int)PWMParam, 1, PWMVelocity100);
                // Bit 2 follows the minimum: a zero minimum clears it and any other value sets it.
                if (minimums == 0)
                {
                    PWMParam = GeneralUtils.ModifyBit((int)PWMParam, 2, false);// false at the end can be replaced with isPWMEnabled
                }
                else
                {
                    PWMParam = GeneralUtils.ModifyBit((int)PWMParam, 2, true);
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_OPTIONS_PARM, PWMParam);
                // The division changes the property itself, so after Save minimums holds the
                // stored value; for example 50 becomes 5.
                if(PWMVelocity100)
                    minimums = minimums / 10;
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_FLOOR_PARM, minimums);
                
                // Without a second spindle the page frequency is written. With one, the frequency
                // follows SpindleSetup.LimitSpindleRange: 0 gives 4883, 1 gives 1221, 2 gives 610
                // and 3 gives 76, while any other value keeps PWMFrequency.
                if (!MainWindow.data.SecondSpindleSetup.SecondSpindleEnable)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_FREQUENCY_PARM, PWMFrequency);
                }
                else
                {
                    switch (MainWindow.data.SpindleSetup.LimitSpindleRange)
                    {
                        case 3:
                            PWMFrequency = 76;
                            break;
                        case 2:
                            PWMFrequency = 610;
                            break;
                        case 1:
                            PWMFrequency = 1221;
                            break;
                        case 0:
                            PWMFrequency = 4883;
                            break;
                    }

                    GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_FREQUENCY_PARM, PWMFrequency);
                }
            }
        }

        /// <summary>
        /// Single lube pump setting, truncated to an integer on load and written back unchanged.
        /// </summary>
        public class LubePumpData : IPageData
        {
            public int LubePump { get; set; }

            public void Load()
            {
                LubePump = (int)GeneralUtils.GetParameterValue(CNC12Parameters.LUBE_PUMP_PARM);
            }

            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.LUBE_PUMP_PARM, LubePump);
            }
        }

        /// <summary>
        /// Rotary page: jog increment, the centres of rotation parallel to X and Y, and two
        /// feed-rate compatibility bits. Because it is last in DataCollection, its jog increment
        /// replaces the one AxisConfigData wrote.
        /// </summary>
        public class RotaryData : IPageData
        {
            public double RotaryJogIncrement { get; set; }
            public Point ParallelToXCenter { get; set; }
            public Point ParallelToYCenter { get; set; }
            public bool SlaveRotaryAxisFeedrate { get; set; }
            public bool PreventRotaryModalFeedrate { get; set; }

            public void Load()
            {
                RotaryJogIncrement = GeneralUtils.GetParameterValue(CNC12Parameters.ROTARY_JOG_INCREMENT_PARM);
                // The A-axis centre is held as Point(Y, Z) and the B-axis centre as Point(X, Z);
                // Save writes Point.X and Point.Y back to the same two parameters each.
                ParallelToXCenter = new Point(GeneralUtils.GetParameterValue(CNC12MillParameters.A_AXIS_Y_COORD), GeneralUtils.GetParameterValue(CNC12MillParameters.A_AXIS_Z_COORD));
                ParallelToYCenter = new Point(GeneralUtils.GetParameterValue(CNC12MillParameters.B_AXIS_X_COORD), GeneralUtils.GetParameterValue(CNC12MillParameters.B_AXIS_Z_COORD));
                // Bit 3 of the compatibility parameter is the slaved rotary feed rate and bit 5
                // the prevented modal feed rate.
                var cncCompatibility = (int)GeneralUtils.GetParameterValue(CNC12Parameters.CNC_COMPATIBILITY_PARM);
                SlaveRotaryAxisFeedrate = GeneralUtils.IsBitSet(cncCompatibility, 3);
                PreventRotaryModalFeedrate = GeneralUtils.IsBitSet(cncCompatibility, 5);
            }

            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.ROTARY_JOG_INCREMENT_PARM, RotaryJogIncrement);
                GeneralUtils.SetParameterValue(CNC12MillParameters.A_AXIS_Y_COORD, ParallelToXCenter.X);
                GeneralUtils.SetParameterValue(CNC12MillParameters.A_AXIS_Z_COORD, ParallelToXCenter.Y);              
                GeneralUtils.SetParameterValue(CNC12MillParameters.B_AXIS_X_COORD, ParallelToYCenter.X);
                GeneralUtils.SetParameterValue(CNC12MillParameters.B_AXIS_Z_COORD, ParallelToYCenter.Y);
                // The compatibility parameter is read again before bits 3 and 5 change, so every
                // other bit keeps its stored value.
                var cncCompatibility = (int)GeneralUtils.GetParameterValue(CNC12Parameters.CNC_COMPATIBILITY_PARM);
                cncCompatibility = GeneralUtils.ModifyBit(cncCompatibility, 3, SlaveRotaryAxisFeedrate);
                cncCompatibility = GeneralUtils.ModifyBit(cncCompatibility, 5, PreventRotaryModalFeedrate);
                GeneralUtils.SetParameterValue(CNC12Parameters.CNC_COMPATIBILITY_PARM, cncCompatibility);

                // The fourth-axis selection holds a code for Axis4's label plus
                // serialNumSelection; for example 'B' gives 20 + 1 = 21, and labels without a case
                // use A's 10. A linear or N-labelled Axis4 writes 0.
                if (MainWindow.data.Axis4.LinearOrRotary == AxisMotionType.Rotary && MainWindow.data.Axis4.Label != 'N')
                {
                    var serialNumSelection = 1;
                    int label;
                    switch (MainWindow.data.Axis4.Label)
                    {
                        case 'A':
                        default:
                            // 'A' and every label without its own case share this code.
                            label = 0x0A;  //10
                            break;
                        case 'B':
                            label = 0x14;  //20
                            break;
                        case 'C':
                            label = 0x1E;  //30
                            break;
                        case 'U':
                            label = 0x28;  //40
                            break;
                        case 'V':
                            label = 0x32;  //50
                            break;
                        case 'W':
                            label = 0x3C;  //60
                            break;
                        case 'X':
                            label = 0x46;  //70
                            break;
                        case 'Y':
                            label = 0x50;  //80
                            break;
                        case 'Z':
                            label = 0x5A;  //90
                            break;
                    }
                    // The stored value is always the label code plus 1.
                    GeneralUtils.SetParameterValue(CNC12Parameters.FOURTH_AXIS_SELECTION_PARM, label + serialNumSelection);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.FOURTH_AXIS_SELECTION_PARM, 0);
                }
            }
        }

        /// <summary>
        /// Nine scale slots indexed by scale input number. Inputs 1 to 3 use slots 0 to 2, and
        /// inputs above 3 are stored 12 higher on the controller, so input 16 maps to slot 3 and
        /// input 21 to slot 8. 'N' in EncodesScaleAxis marks an unused slot.
        /// </summary>
        public class ScaleInputData : IPageData
        {
            /// <summary>
            /// Display bitmask with one bit per axis index, read in Load and rewritten in Save.
            /// </summary>
            private int EncodesScaleDisplayParamValue { get; set; }

            /// <summary>
            /// The six parallel arrays share slot indices; each slot describes one scale input.
            /// </summary>
            public bool[] EncodesScaleEnabled = new bool[9];
            public char[] EncodesScaleAxis = new char[] { 'N', 'N', 'N', 'N', 'N', 'N', 'N', 'N', 'N' };
            public double[] EncodesScaleCounts = new double[9];
            public bool[] EncodesScaleDisplay = new bool[9];
            public double[] EncodesScaleVelocity = new double[9];
            public int[] EncodesScaleDeadBand = new int[9];

            /// <summary>
            /// Fills slots from every axis the pipe reports a scale input for; slots with no axis
            /// keep their previous values.
            /// </summary>
            public void Load()
            {
                MainWindow.skin.state.GetUnitsOfMeasureDefault(out CentroidAPI.CNCPipe.State.UnitsOfMeasure currentUnits);
                EncodesScaleDisplayParamValue = Convert.ToInt32(GeneralUtils.GetParameterValue(CNC12Parameters.SCALE_DISPLAY_PARAM));

                foreach (CentroidAPI.CNCPipe.Axes enumAxis in Enum.GetValues(typeof(CentroidAPI.CNCPipe.Axes)))
                {
                    var unitOfMeasure = 1.0;
                    // Counts of linear axes are divided by 25.4 for display when the controller's
                    // default units are metric; rotary axes keep a factor of 1.
                    if (currentUnits == CentroidAPI.CNCPipe.State.UnitsOfMeasure.METRIC && !GeneralUtils.IsAxisRotary(enumAxis))
                    {
                        unitOfMeasure = 25.4;
                    }
                    // 0 or less means this axis has no scale input.
                    var scaleInput = GeneralUtils.GetAxisScaleInput(enumAxis);

                    if (scaleInput > 0)
                    {
                        // Inputs above 3 are stored 12 higher, so 16 becomes 4 and lands in slot
                        // 3.
                        if (scaleInput > 3)
                        {
                            scaleInput -= 12;
                        }
                        // Two axes reporting the same scale input overwrite the same slot, and the
                        // later axis in enum order wins.
                        EncodesScaleAxis[scaleInput - 1] = GeneralUtils.GetAxisLabel(enumAxis);
                        EncodesScaleCounts[scaleInput - 1] = GeneralUtils.GetAxisScaleCounts(enumAxis) / unitOfMeasure;
                        EncodesScaleEnabled[scaleInput - 1] = GeneralUtils.GetAxisScaleEnable(enumAxis);
                        EncodesScaleVelocity[scaleInput - 1] = GeneralUtils.GetAxisScaleVelocity(enumAxis);
                        EncodesScaleDeadBand[scaleInput - 1] = GeneralUtils.GetAxisScaleDeadBand(enumAxis);
                        // The display bit index is the axis enum value, matching the index Save
                        // passes through FindAxiswithLabel.
                        EncodesScaleDisplay[scaleInput - 1] = GeneralUtils.IsBitSet(EncodesScaleDisplayParamValue, (int)enumAxis);
                    }
                }
            }

            /// <summary>
            /// Writes every slot whose axis label is not 'N', then the display mask once at the
            /// end; slots marked 'N' leave their stored values untouched.
            /// </summary>
            public void Save()
            {
                for (var i = 0; i < EncodesScaleAxis.Length; i++)
                {
                    // The axis index used for each call comes from FindAxiswithLabel and is cast
                    // to the pipe's axis enum.
                    if (EncodesScaleAxis[i] != 'N')
                    {
                        // Slot i is written back as input i + 1 for the first three slots and i +
                        // 13 above them, the inverse of Load; slot 3 gives 16.
                        if (i < 3)
                        {
                            GeneralUtils.SetAxisScaleInput((CentroidAPI.CNCPipe.Axes)GeneralUtils.FindAxiswithLabel(EncodesScaleAxis[i]), i + 1);
                        }
                        else
                        {
                           GeneralUtils.SetAxisScaleInput((CentroidAPI.CNCPipe.Axes)GeneralUtils.FindAxiswithLabel(EncodesScaleAxis[i]), i + 13);
                        }
                        GeneralUtils.SetAxisScaleEnable((CentroidAPI.CNCPipe.Axes)GeneralUtils.FindAxiswithLabel(EncodesScaleAxis[i]), EncodesScaleEnabled[i]);
                        SaveScaleCounts(EncodesScaleAxis[i], EncodesScaleCounts[i]);
                        GeneralUtils.SetAxisScaleVelocity((CentroidAPI.CNCPipe.Axes)GeneralUtils.FindAxiswithLabel(EncodesScaleAxis[i]), EncodesScaleVelocity[i]);
                        GeneralUtils.SetAxisScaleDeadBand((CentroidAPI.CNCPipe.Axes)GeneralUtils.FindAxiswithLabel(EncodesScaleAxis[i]), EncodesScaleDeadBand[i]);
                        // Display bits are indexed by the axis index from FindAxiswithLabel,
                        // matching Load's use of the enum value.
                        EncodesScaleDisplayParamValue = GeneralUtils.ModifyBit(EncodesScaleDisplayParamValue,
                            GeneralUtils.FindAxiswithLabel(EncodesScaleAxis[i]), EncodesScaleDisplay[i]);
                    }
                }
                // The mask is written once after all slots have updated their bits.
                GeneralUtils.SetParameterValue(CNC12Parameters.SCALE_DISPLAY_PARAM, EncodesScaleDisplayParamValue);
            }

            /// <summary>
            /// Picks the Data axis from the zero-based index that FindAxiswithLabel returns; labels
            /// giving any other index return without writing. Metric linear axes are multiplied by
            /// 25.4, so 400 shown becomes 10160 stored.
            /// </summary>
            private void SaveScaleCounts(char axisLabel, double counts)
            {
                var axis = GeneralUtils.FindAxiswithLabel(axisLabel);
                Axis dataAxis;
                switch (axis)
                {
                    case 0: dataAxis = MainWindow.data.Axis1; break;
                    case 1: dataAxis = MainWindow.data.Axis2; break;
                    case 2: dataAxis = MainWindow.data.Axis3; break;
                    case 3: dataAxis = MainWindow.data.Axis4; break;
                    case 4: dataAxis = MainWindow.data.Axis5; break;
                    case 5: dataAxis = MainWindow.data.Axis6; break;
                    default: return;
                }
                // This uses Data.Units and the axis's own linear or rotary type, while Load used
                // the controller's default units and IsAxisRotary.
                if (dataAxis.LinearOrRotary != AxisMotionType.Rotary &&
                    MainWindow.data.Units != Unit.Imperial)
                {
                    // If the scale in the software is set to metric, then the number is converted to inches here
                    counts *= 25.4;
                }
                GeneralUtils.SetAxisScaleCounts((CentroidAPI.CNCPipe.Axes)axis, counts);
            }
        }

        /// <summary>
        /// Scribe offsets and delay, each copied as read.
        /// </summary>
        public class ScribeData : IPageData
        {
            public double XOffset { get; set; }
            public double YOffset { get; set; }
            public double Delay { get; set; }

            public void Load()
            {
                XOffset = GeneralUtils.GetParameterValue(CNC12Parameters.SCRIBE_X_OFFSET);
                YOffset = GeneralUtils.GetParameterValue(CNC12Parameters.SCRIBE_Y_OFFSET);
                Delay = GeneralUtils.GetParameterValue(CNC12Parameters.SCRIBE_DELAY);
            }

            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.SCRIBE_X_OFFSET, XOffset);
                GeneralUtils.SetParameterValue(CNC12Parameters.SCRIBE_Y_OFFSET, YOffset);
                GeneralUtils.SetParameterValue(CNC12Parameters.SCRIBE_DELAY, Delay);
            }
        }

        /// <summary>
        /// Second spindle settings. IsSpindleEncoderEnabled is read from bit 3 of SPINDLE_PARM but
        /// not written here; SpindleSetupData.Save writes bit 3 from this property.
        /// </summary>
        public class SecondSpindleSetupData : IPageData
        {
            public double SpindleEncoderCounts { get; set; }
            public bool IsSpindleEncoderEnabled { get; set; }
            private double spindleParmValue;
            public double SpindleMinSpeed { get; set; }
            public double SpindleMaxSpeed { get; set; }

            public bool SecondSpindleEnable { get; set; }

            public int RTGSpindleDisplay { get; set; }

            /// <summary>
            /// Reads the enable flag, the encoder bit and the speed and count parameters.
            /// </summary>
            public void Load()
            {
                SecondSpindleEnable = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.SECOND_SPINDLE_ENABLE_PARM));
                // SPINDLE_PARM is shared with SpindleSetupData, which owns bit 0 and writes this
                // page's bit 3.
                spindleParmValue = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_PARM);
                IsSpindleEncoderEnabled = GeneralUtils.IsBitSet((int)spindleParmValue, 3);
                SpindleMaxSpeed = GeneralUtils.GetParameterValue(CNC12Parameters.SECOND_SPINDLE_MAX_SPEED_PARM);
                SpindleMinSpeed = GeneralUtils.GetParameterValue(CNC12Parameters.SECOND_SPINDLE_MIN_SPEED_PARM);
                SpindleEncoderCounts = GeneralUtils.GetParameterValue(CNC12Parameters.SECOND_SPINDLE_ENCODER_COUNTS_PARM);
            }

            /// <summary>
            /// Writes the enable flag, speeds and encoder counts only; the encoder bit is written
            /// by SpindleSetupData, which saves before this page.
            /// </summary>
            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.SECOND_SPINDLE_ENABLE_PARM, Convert.ToDouble(SecondSpindleEnable));
                GeneralUtils.SetParameterValue(CNC12Parameters.SECOND_SPINDLE_MAX_SPEED_PARM, SpindleMaxSpeed);
                GeneralUtils.SetParameterValue(CNC12Parameters.SECOND_SPINDLE_MIN_SPEED_PARM, SpindleMinSpeed);
                GeneralUtils.SetParameterValue(CNC12Parameters.SECOND_SPINDLE_ENCODER_COUNTS_PARM, SpindleEncoderCounts);
            }
        }

        /// <summary>
        /// Spindle page. It shares SPINDLE_PARM with the second spindle: bit 0 for this spindle's
        /// encoder and bit 3 for the second spindle's, both written by this Save.
        /// </summary>
        public class SpindleSetupData : IPageData
        {
            private double SpindleParmValue;
            private double GangParmValue;
            private double Orientation;
            public double SpindleEncoderCounts { get; set; }
            public bool IsSpindleEncoderEnabled { get; set; }
            public double SpindleLowRatio { get; set; }
            public double SpindleMediumRatio { get; set; }
            public double MfuncToRunBottomOfG84 { get; set; }
            public double MfuncToRunBottomOfG74 { get; set; }
            public double SpindleDecelTime { get; set; }
            public double MinimumRigidTappingRpm { get; set; }
            public double SpindleDrift { get; set; }
            public double RigidTappingAccelDistance { get; set; }
            public double RigidTappingSyncDistance { get; set; }
            public double DurationforMinTappingRpm { get; set; }
            public double RigidTappingEnabledBits { get; set; }
            public double LimitSpindleRange { get; set; }
            public double EncoderPort { get; set; }
            public double spindleMinSpeed;
            public double spindleMaxSpeed;
            public int LatheToolOrientation { get; set; }
            public int LatheMachineOrientation { get; set; }
            public bool RigidTappingIsEnabled { get; set; }
            public bool DoNotWaitForIndexPulse { get; set; }
            public bool AllowSpindleOverride { get; set; }
            public bool IsGangOn { get; set; }
            public bool Analogsetto5 { get; set; }
            public bool IsG98Default { get; set; }
            public int RTGSpindleDisplay { get; set; }

            public double SpindleOKDelay { get; set; }

            public double SpindleCoolingFanDelayTimer { get; set; }

            public bool ReverseDirection { get; set; }

            public void Load()
            {
                EncoderPort = GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_8_ENCODER_INDEX_PARM);
                // PLC_ANALOG_PARM is read twice: as a flag when nonzero and as the raw range
                // value. Save writes one or the other depending on IsAcornSix and IsHickory, and
                // PWMSetupData reads the range value.
                Analogsetto5 = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.PLC_ANALOG_PARM));
                LimitSpindleRange = GeneralUtils.GetParameterValue(CNC12Parameters.PLC_ANALOG_PARM);
                MfuncToRunBottomOfG84 = GeneralUtils.GetParameterValue(CNC12Parameters.SPIN_CCW_MFUN_PARM);
                MfuncToRunBottomOfG74 = GeneralUtils.GetParameterValue(CNC12Parameters.SPIN_CW_MFUN_PARM);
                SpindleDecelTime = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_DECEL_TIME_PARM);
                MinimumRigidTappingRpm = GeneralUtils.GetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_SPEED_PARM);
                DurationforMinTappingRpm = GeneralUtils.GetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_TIME_PARM);
                SpindleDrift = GeneralUtils.GetParameterValue(CNC12Parameters.RT_SPINDLE_CUTOFF_DRIFT_PARM);
                RigidTappingAccelDistance = GeneralUtils.GetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_DISTANCE_PARM);
                RigidTappingSyncDistance = GeneralUtils.GetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_ROT_DEG_STEP_AMT_PARM);
                // The high-range upper and lower limits come from the state interface into the
                // public fields.
                MainWindow.skin.state.GetHighRangeSpindleSpeed(CentroidAPI.CNCPipe.State.Value.UPPER_LIMIT, out spindleMaxSpeed);
                MainWindow.skin.state.GetHighRangeSpindleSpeed(CentroidAPI.CNCPipe.State.Value.LOWER_LIMIT, out spindleMinSpeed);
                SpindleEncoderCounts = (int)GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_COUNTS_REV_PARM);
                SpindleLowRatio = GeneralUtils.GetParameterValue(CNC12Parameters.LOW_GEAR_RATIO_PARM);
                SpindleMediumRatio = GeneralUtils.GetParameterValue(CNC12Parameters.MED_LOW_GEAR_RATIO_PARM);
                SpindleParmValue = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_PARM);
                // Bit 0 only; bit 3 belongs to the second spindle.
                IsSpindleEncoderEnabled = GeneralUtils.IsBitSet((int)SpindleParmValue, 0);
                GangParmValue = GeneralUtils.GetParameterValue(CNC12Parameters.GANG_TOOL_PARM);
                // Bit 0 of the gang-tool parameter; GangParmValue keeps the whole word so Save can
                // preserve its other bits.
                IsGangOn = GeneralUtils.IsBitSet((int)GangParmValue, 0);

                // Lathe only: bit 0 tool orientation, bit 1 reverse direction and bit 3 machine
                // orientation, each read as 0 or 1.
                if (MainWindow.mainWindow.IsLathe)
                {
                    IsG98Default = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12LatheParameters.G98_OR_G99_DEFAULT_PARM));
                    Orientation = GeneralUtils.GetParameterValue(CNC12Parameters.X_ORIENTATION_PARM);
                    LatheToolOrientation = Convert.ToInt32(GeneralUtils.IsBitSet((int)Orientation, 0));
                    ReverseDirection = GeneralUtils.IsBitSet((int)Orientation, 1);
                    LatheMachineOrientation = Convert.ToInt32(GeneralUtils.IsBitSet((int)Orientation, 3));
                }
                // A zero rigid-tapping parameter leaves the bit properties as they were; otherwise
                // bits 1 and 2 become DoNotWaitForIndexPulse and AllowSpindleOverride.
                if (GeneralUtils.GetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM) == 0)
                {
                    RigidTappingIsEnabled = false;
                }
                else
                {
                    RigidTappingEnabledBits = (uint)GeneralUtils.GetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM);
                    RigidTappingIsEnabled = true;
                    // The loop only reads bits 1 and 2; case 0 does nothing.
                    for (var i = 0; i <= 2; i++)
                    {
                        switch (i)
                        {
                            case 1:
                                DoNotWaitForIndexPulse = GeneralUtils.IsBitSet((int)RigidTappingEnabledBits, i);
                                break;
                            case 2:
                                AllowSpindleOverride = GeneralUtils.IsBitSet((int)RigidTappingEnabledBits, i);
                                break;
                        }
                    }
                }

                // The display, OK-delay and cooling-fan values are read for every machine type.
                RTGSpindleDisplay = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RTG_SPINDLE_DISPLAY_PARM);
                SpindleOKDelay = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_OK_DELAY_PARM);
                SpindleCoolingFanDelayTimer = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_COOLING_FAN_DELAY_TIMER);
            }

            /// <summary>
            /// Writes the spindle parameters; rigid tapping forces the encoder on, and the encoder
            /// flag then decides the spindle-axis and display values.
            /// </summary>
            public void Save()
            {
                // IsAcornSix and IsHickory store the spindle range value; others store a 0 or 1
                // flag.
                if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.PLC_ANALOG_PARM, LimitSpindleRange);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.PLC_ANALOG_PARM, Convert.ToDouble(Analogsetto5));
                }
                // Writes the high-range limits held in the public fields back through the state
                // interface.
                MainWindow.skin.state.SetHighRangeSpindleSpeed(CentroidAPI.CNCPipe.State.Value.UPPER_LIMIT, spindleMaxSpeed);
                MainWindow.skin.state.SetHighRangeSpindleSpeed(CentroidAPI.CNCPipe.State.Value.LOWER_LIMIT, spindleMinSpeed);
                GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_COUNTS_REV_PARM, SpindleEncoderCounts);
                GeneralUtils.SetParameterValue(CNC12Parameters.LOW_GEAR_RATIO_PARM, SpindleLowRatio);
                GeneralUtils.SetParameterValue(CNC12Parameters.MED_LOW_GEAR_RATIO_PARM, SpindleMediumRatio);
                GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_OK_DELAY_PARM, SpindleOKDelay);
                GangParmValue = GeneralUtils.ModifyBit((int)GangParmValue, 0, IsGangOn);
                GeneralUtils.SetParameterValue(CNC12Parameters.GANG_TOOL_PARM, GangParmValue);
                GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_8_ENCODER_INDEX_PARM, EncoderPort);
                GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_COOLING_FAN_DELAY_TIMER, SpindleCoolingFanDelayTimer);
                // Rigid tapping forces the encoder flag on, both in memory and in bit 0; the
                // spindle-axis parameter becomes 8 on IsAcornSix or IsHickory and 5 otherwise.
                // HardwiredMPGData, which saves later, sees the flag as on.
                if (IsSpindleEncoderEnabled || RigidTappingIsEnabled)
                {
                    IsSpindleEncoderEnabled = true;
                    SpindleParmValue = GeneralUtils.ModifyBit((int)SpindleParmValue, 0, IsSpindleEncoderEnabled);
                    SpindleParmValue = GeneralUtils.ModifyBit((int)SpindleParmValue, 3, MainWindow.data.SecondSpindleSetup.IsSpindleEncoderEnabled);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_PARM, SpindleParmValue);
                    if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_AXIS_PARM, 8);
                    }
                    else
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_AXIS_PARM, 5);
                    }
                    
                }
                else
                {
                    // With no encoder and no rigid tapping the spindle-axis parameter is set to 0.
                    SpindleParmValue = GeneralUtils.ModifyBit((int)SpindleParmValue, 0, IsSpindleEncoderEnabled);
                    SpindleParmValue = GeneralUtils.ModifyBit((int)SpindleParmValue, 3, MainWindow.data.SecondSpindleSetup.IsSpindleEncoderEnabled);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_PARM, SpindleParmValue);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_AXIS_PARM, 0);
                }

                // Lathe only: the G98/G99 default and the orientation word.
                if (MainWindow.mainWindow.IsLathe)
                {
                    GeneralUtils.SetParameterValue(CNC12LatheParameters.G98_OR_G99_DEFAULT_PARM, Convert.ToDouble(IsG98Default));
                    var orientation = 0;
                    // Machine orientation 2 is saved as 0. Bit 2 is set only for 1 and bit 3 for
                    // any nonzero value, so 1 sets both bits 2 and 3 and 0 or 2 sets neither; Load
                    // reads only bit 3 back.
                    if (LatheMachineOrientation == 2)
                    {
                        LatheMachineOrientation = 0;
                    }
                    // The orientation word starts from 0, so bits other than 0 to 3 are cleared on
                    // save.
                    orientation = GeneralUtils.ModifyBit(orientation, 0, Convert.ToBoolean(LatheToolOrientation));
                    orientation = GeneralUtils.ModifyBit(orientation, 1, ReverseDirection);
                    orientation = GeneralUtils.ModifyBit(orientation, 2, LatheMachineOrientation == 1);
                    orientation = GeneralUtils.ModifyBit(orientation, 3, Convert.ToBoolean(LatheMachineOrientation));
                    GeneralUtils.SetParameterValue(CNC12Parameters.X_ORIENTATION_PARM, orientation);
                }
                // The tapping parameters are written only while rigid tapping is enabled;
                // disabling writes only the zero flag and keeps the rest as stored.
                if (RigidTappingIsEnabled)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM, RigidTappingEnabledBits);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_DECEL_TIME_PARM, SpindleDecelTime);
                    GeneralUtils.SetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_SPEED_PARM, MinimumRigidTappingRpm);
                    GeneralUtils.SetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_TIME_PARM, DurationforMinTappingRpm);
                    GeneralUtils.SetParameterValue(CNC12Parameters.RT_SPINDLE_CUTOFF_DRIFT_PARM, SpindleDrift);
                    GeneralUtils.SetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_DISTANCE_PARM, RigidTappingAccelDistance);
                    GeneralUtils.SetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_ROT_DEG_STEP_AMT_PARM, RigidTappingSyncDistance);
                }
                else
                {
                    // Writing 0 is what makes Load report rigid tapping as disabled.
                    GeneralUtils.SetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM, 0);
                }

                // Without an encoder the display parameter is forced to 1.
                if (IsSpindleEncoderEnabled)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.RTG_SPINDLE_DISPLAY_PARM, RTGSpindleDisplay);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.RTG_SPINDLE_DISPLAY_PARM, 1);
                }
            }

            /// <summary>
            /// Returns true after showing an error when a selected input definition named
            /// RPM_Sensor exists together with the spindle encoder; returns false otherwise,
            /// changing nothing.
            /// </summary>
            public bool CheckEncoderandRPMSensorareSeleceted()
            {
                // Searches all definitions whose function is an input, then matches by DisplayName
                // and selection.
                var definitions = MainWindow.data.Plc.Definitions.All.FindAll(x => x.Function is Wizard.Plc.Function.Input);
                var rpmSensorFound = false;
                foreach (var definition in definitions)
                {
                    if(definition.Function.DisplayName == "RPM_Sensor" && definition.IsSelected == true)
                    {
                        rpmSensorFound = true;
                    }
                }

                // The check uses the in-memory encoder flag, so it reflects the page before Save
                // forces it on for rigid tapping.
                if(rpmSensorFound && IsSpindleEncoderEnabled)
                {
                    MessageUtils.ShowErrorMessage(Messages.RPMandEncoderError);

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Torch preferences: bit 3 of the shared home-and-WCS parameter and the G28 reference X
        /// and Y.
        /// </summary>
        public class TorchPreferencesData : IPageData
        {
            public bool UseG28 { get; set; }
            public double Xposition { get; set; }
            public double Yposition { get; set; }

            public void Load()
            {
                // AxisHomingData uses bit 0 of the same parameter.
                UseG28 = GeneralUtils.IsBitSet((int)GeneralUtils.GetParameterValue(CNC12Parameters.HOME_AND_WCS_PARM), 3);
                Xposition = GeneralUtils.GetWorkpieceReferencePoint(ReferencePoints.G28, 1);
                Yposition = GeneralUtils.GetWorkpieceReferencePoint(ReferencePoints.G28, 2);

            }

            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.HOME_AND_WCS_PARM, GeneralUtils.ModifyBitOfParameter(UseG28, (int)CNC12Parameters.HOME_AND_WCS_PARM, 3));
                GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G28, 1, Xposition);
                GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G28, 2, Yposition);
            }
        }

        /// <summary>
        /// Torch touch-off page. Nothing is written unless the machine is plasma, and it shares the
        /// detector-height and input-type parameters with ToolTouchOffData.
        /// </summary>
        public class TorchTouchOffData : IPageData
        {
            public double FloatTriggerHeight { get; set; }
            public bool FloatSwitchBeforeAfter { get; set; }
            public bool FloatHeadandTorchTip { get; set; }

            public double OhmicDistance { get; set; }

            public InputType TorchFloatSwitchInputType { get; set; }

            public void Load()
            {
                // This is the same input-type parameter ToolTouchOffData loads.
                TorchFloatSwitchInputType = (InputType)(int)GeneralUtils.GetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE);
                // 0x004 is the bit index 4, the same index Save uses with ModifyBit.
                FloatHeadandTorchTip = GeneralUtils.IsBitSet((int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_THC_OPTIONS_PARM), 0x004);
                FloatTriggerHeight = GeneralUtils.GetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM);
                // The sign of the stored height carries the before/after flag: negative gives true
                // and positive gives false, while zero leaves the flag unchanged. Example: -0.2
                // gives true and a height of 0.2.
                if (FloatTriggerHeight < 0)
                {
                    FloatSwitchBeforeAfter = true;
                }
                else if (FloatTriggerHeight > 0)
                {
                    FloatSwitchBeforeAfter = false;
                }
                // The page always shows a positive height; Save restores the sign from
                // FloatSwitchBeforeAfter.
                FloatTriggerHeight = Math.Abs(FloatTriggerHeight);
                OhmicDistance = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PLASMA_OHMIC_OFFSET);
            }

            /// <summary>
            /// Writes only on plasma; on other machine types every field is ignored.
            /// </summary>
            public void Save()
            {
                // This page saves after ToolTouchOffData, so on plasma these values replace the
                // tool touch-off values of the shared parameters.
                if (MainWindow.mainWindow.IsPlasma)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE, (int)TorchFloatSwitchInputType);

                    // The float-switch definition's State is set opposite to the chosen input
                    // type: NormallyOpen gives NormallyClosed and any other type gives
                    // NormallyOpen.
                    if (MainWindow.plc.Definitions.IsSelected("TorchFloatSwitch_I"))
                    {
                        var definition = MainWindow.plc.Definitions.Selected.First(x => x.Function.Name == "TorchFloatSwitch_I");
                        definition.State = TorchFloatSwitchInputType == InputType.NormallyOpen ? InputType.NormallyClosed : InputType.NormallyOpen;
                    }
                    // Bit 4 is changed in a freshly read copy of the torch options word, so the
                    // other bits keep their stored values.
                    var torchCompensation = (int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_THC_OPTIONS_PARM);
                    torchCompensation = GeneralUtils.ModifyBit(torchCompensation, 4, FloatHeadandTorchTip);
                    GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_THC_OPTIONS_PARM, torchCompensation);

                    // Example: height 0.2 with the flag true stores -0.2.
                    if (FloatSwitchBeforeAfter == true)
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM, -1 * FloatTriggerHeight);
                    }
                    else
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM, FloatTriggerHeight);
                    }
                    GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PLASMA_OHMIC_OFFSET, OhmicDistance);
                }
            }
        }

        /// <summary>
        /// Control-panel page. EnableRapidOverride is true only when bits 0 and 1 are both set, and
        /// Save sets or clears both together.
        /// </summary>
        public class VCPConfigData : IPageData
        {
            public bool CustomVCP { get; set; }
            public bool XYJogging { get; set; }
            private double enableRapidOverrideValue;
            public bool EnableRapidOverride { get; set; }
            public JogPanelorVCP VCPorJogPanel { get; set; }
            /// <summary>
            /// Backing word for the two start-up jogging properties; bit 0 continuous jog and bit 1
            /// fast jog.
            /// </summary>
            private int joggingOptionsOnStartup;

            /// <summary>
            /// Both properties read and write bits of joggingOptionsOnStartup directly, so a change
            /// shows in Save without further steps.
            /// </summary>
            public bool ContinuousJogEnabledOnStart
            {
                get { return GeneralUtils.IsBitSet(joggingOptionsOnStartup, 0); }
                set { joggingOptionsOnStartup = GeneralUtils.ModifyBit(joggingOptionsOnStartup, 0, value); }
            }

            public bool FastJogEnabledOnStart
            {
                get { return GeneralUtils.IsBitSet(joggingOptionsOnStartup, 1); }
                set { joggingOptionsOnStartup = GeneralUtils.ModifyBit(joggingOptionsOnStartup, 1, value); }
            }

            /// <summary>
            /// CustomVCP and VCPorJogPanel come from wizard settings; the rest comes from
            /// parameters.
            /// </summary>
            public void Load()
            {
                CustomVCP = MainWindow.wizardSettings.CustomVCP;
                enableRapidOverrideValue = GeneralUtils.GetParameterValue(CNC12Parameters.ENABLE_RAPID_OVERRIDE_PARM);
                // A value with only one of the two bits set reads as disabled.
                EnableRapidOverride = GeneralUtils.IsBitSet((int) enableRapidOverrideValue, 0) && GeneralUtils.IsBitSet((int) enableRapidOverrideValue, 1);
                VCPorJogPanel = MainWindow.wizardSettings.VCPorJogPanel;
                joggingOptionsOnStartup = (int)GeneralUtils.GetParameterValue(CNC12Parameters.JOGGING_OPTIONS);
            }

            /// <summary>
            /// Writes the wizard settings and the two parameters.
            /// </summary>
            public void Save()
            {
                MainWindow.wizardSettings.CustomVCP = CustomVCP;
                // Bit 0 is written before bit 1 is changed. ModifyBitOfParameter receives the
                // parameter number rather than a value, so the second call starts from the stored
                // value that already holds the first change.
                enableRapidOverrideValue = GeneralUtils.ModifyBitOfParameter(EnableRapidOverride, (int)CNC12Parameters.ENABLE_RAPID_OVERRIDE_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.ENABLE_RAPID_OVERRIDE_PARM, enableRapidOverrideValue);
                enableRapidOverrideValue = GeneralUtils.ModifyBitOfParameter(EnableRapidOverride, (int)CNC12Parameters.ENABLE_RAPID_OVERRIDE_PARM, 1);
                GeneralUtils.SetParameterValue(CNC12Parameters.ENABLE_RAPID_OVERRIDE_PARM, enableRapidOverrideValue);
                MainWindow.wizardSettings.VCPorJogPanel = VCPorJogPanel;
                GeneralUtils.SetParameterValue(CNC12Parameters.JOGGING_OPTIONS, joggingOptionsOnStartup);
            }
        }

        /// <summary>
        /// Drive library page. drives is the full list from DriveType.Manager.LoadDrives, split
        /// into default and custom collections for binding. LoadedDrive is the drive whose values
        /// were applied, SelectedDrive the one highlighted; Save only records LoadedDrive in the
        /// PLC configuration.
        /// </summary>
        public class DriveTypeData : IPageData, INotifyPropertyChanged
        {
            private readonly Data data;
            private bool canEditDrive;
            private ObservableCollection<Drive> customDrives;
            private ObservableCollection<Drive> defaultDrives;
            /// <summary>
            /// Rebuilt by UpdateDriveLists; SelectedDrive and AlreadyExists search it.
            /// </summary>
            private List<Drive> drives;
            /// <summary>
            /// The drive whose values were last applied through LoadDriveData or found at load;
            /// DoDeleteDrive refuses to delete it.
            /// </summary>
            private Drive loadedDrive;
            private Drive selectedDrive;

            /// <summary>
            /// Loads during construction, so data.Plc must already be set when this object is
            /// built.
            /// </summary>
            public DriveTypeData(Data data)
            {
                this.data = data;
                // On servo machines this returns at once and leaves the lists unset.
                Load();
            }

            public bool CanEditDrive
            {
                get => canEditDrive;
                set
                {
                    canEditDrive = value;
                    OnPropertyChanged("CanEditDrive");
                }
            }

            public ObservableCollection<Drive> CustomDrives
            {
                get => customDrives;
                set
                {
                    customDrives = value;
                    OnPropertyChanged("CustomDrives");
                }
            }

            public ObservableCollection<Drive> DefaultDrives
            {
                get => defaultDrives;
                set
                {
                    defaultDrives = value;
                    OnPropertyChanged("DefaultDrives");
                }
            }

            public Drive LoadedDrive
            {
                get => loadedDrive;
                set
                {
                    loadedDrive = value;
                    OnPropertyChanged("LoadedDrive");
                }
            }

            /// <summary>
            /// The setter swaps in the instance from drives with the same Name, so bindings always
            /// hold a list member. A name not in drives sets it to null, and a null value is
            /// ignored.
            /// </summary>
            public Drive SelectedDrive
            {
                get => selectedDrive;
                set
                {
                    if (value != null)
                    {
                        // Find returns null when no drive has that name.
                        selectedDrive = drives.Find(drive => drive.Name == value.Name);
                        OnPropertyChanged("SelectedDrive");
                    }
                }
            }

            /// <summary>
            /// Opens the save dialog owned by the main window and applies the new drive only if its
            /// name is not already taken.
            /// </summary>
            public void DoCreateNewDrive(object sender, RoutedEventArgs e)
            {
                var saveDrive = new SaveDriveType(data) {Owner = MainWindow.mainWindow, IsDevMode = MainWindow.mainWindow.IsDevMode};
                saveDrive.ShowDialog();
                if (saveDrive.NewDriveCreated)
                {
                    // Names must be unique across default and custom drives together.
                    if (!AlreadyExists(saveDrive.NewDrive))
                    {
                        LoadDrive(saveDrive.NewDrive);
                    }
                    else
                    {
                        MessageUtils.ShowErrorMessage("A Drive already exists with that name. Please enter a different Drive name and try again.");
                    }
                }
            }

            /// <summary>
            /// Deletes the selected drive after confirmation and reloads the lists and selection.
            /// </summary>
            public void DoDeleteDrive(object sender, RoutedEventArgs e)
            {
                // The loaded drive cannot be deleted; the comparison is by Name.
                if (SelectedDrive.Name != LoadedDrive.Name)
                {
                    // Ask user to confirm
                    if (MessageUtils.ShowQuestionMessage("Delete Drive \"" + SelectedDrive.Name + "\"?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        Wizard.DriveType.Manager.DeleteDrive(SelectedDrive);
                        Load();
                    }
                }
                else
                {
                    MessageUtils.ShowErrorMessage("You cannot delete a Drive that is currently loaded.\n\nPlease create a new Drive from your current configuration or load another Drive if you wish to delete this one.", MessageBoxButton.OK);
                }
            }

            /// <summary>
            /// Exports the selected drive into a folder the user picks; cancelling does nothing.
            /// </summary>
            public void DoExportDrive(object sender, RoutedEventArgs e)
            {
                using (var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
                {
                    if (folderBrowserDialog.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
                    {
                        Wizard.DriveType.Manager.ExportDrive(SelectedDrive, folderBrowserDialog.SelectedPath);
                    }
                }
            }

            /// <summary>
            /// Imports a drive file and refreshes both lists; the selection and loaded drive are
            /// not changed.
            /// </summary>
            public void DoImportDrive(object sender, RoutedEventArgs e)
            {
                using (var openFileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    openFileDialog.Filter = "Drive Files (*.xml)|*.xml;";
                    if (openFileDialog.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
                    {
                        Wizard.DriveType.Manager.ImportNewDrive(openFileDialog.FileName);
                        UpdateDriveLists();
                    }
                }
            }

            /// <summary>
            /// Asks for confirmation, then applies the selected drive's defaults.
            /// </summary>
            public void DoLoadDrive(object sender, RoutedEventArgs e)
            {
                if (MessageUtils.ShowQuestionMessage("Are you sure you want to reset the configuration to Drive \"" + SelectedDrive?.Name + "\" defaults?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The question is asked before this null check, so with no selection the user
                    // confirms and then sees the error.
                    if (SelectedDrive != null)
                    {
                        LoadDrive(SelectedDrive);
                    }
                    else
                    {
                        MessageUtils.ShowErrorMessage("Failed to load drive defaults. Please make sure a valid drive is selected and try again.");
                    }
                }
            }

            /// <summary>
            /// Replaces the selected drive's file with the current configuration and applies the
            /// result.
            /// </summary>
            public void DoOverwriteDrive(object sender, RoutedEventArgs e)
            {
                if (MessageUtils.ShowQuestionMessage("Overwrite Drive \"" + SelectedDrive.Name + "\" with the current configuration?", 
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Builds a drive from the current configuration and gives it the selected
                    // drive's name, custom flag and file name, so the save replaces that drive
                    // rather than adding one.
                    var newDrive = Wizard.DriveType.Manager.CreateNewFrom(data);
                    newDrive.Name = SelectedDrive.Name;
                    newDrive.IsCustom = SelectedDrive.IsCustom;
                    newDrive.FileName = SelectedDrive.FileName;
                    Wizard.DriveType.Manager.SaveDrive(newDrive);
                    LoadDrive(newDrive);
                }
            }

            /// <summary>
            /// Picks the loaded and selected drive after refreshing the lists.
            /// </summary>
            public void Load()
            {
                // Servo machines skip all drive handling.
                if (MainWindow.mainWindow.IsServo)
                {
                    return;
                }

                UpdateDriveLists();

                // Selection order: the configuration's DriveSelection, then a drive whose name
                // matches SavedDriveName, then the first drive in the list.
                if (data.Plc.Configuration.DriveSelection != null)
                {
                    SelectedDrive = data.Plc.Configuration.DriveSelection;
                    LoadedDrive = data.Plc.Configuration.DriveSelection;
                }
                else
                {
                    // Matches by name only, so a renamed drive file falls through to the first
                    // drive.
                    var savedDrive = drives.Find(drive => drive.Name == data.Plc.Configuration.SavedDriveName);
                    if (savedDrive != null)
                    {
                        LoadedDrive = savedDrive;
                        SelectedDrive = savedDrive;
                    }
                    else
                    {
                        // drives[0] throws when LoadDrives returned no drives.
                        LoadedDrive = drives[0];
                        SelectedDrive = drives[0];
                    }
                }
            }

            /// <summary>
            /// Editing is allowed for custom drives, or for any drive in dev mode.
            /// </summary>
            public void OnDriveSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                CanEditDrive = SelectedDrive != null && ((SelectedDrive.IsCustom) || MainWindow.mainWindow.IsDevMode);
            }

            /// <summary>
            /// Only records the loaded drive in the PLC configuration; the drive values themselves
            /// reach the controller through the other pages and SaveAxisData.
            /// </summary>
            public void Save()
            {
                if (data.Plc.Configuration != null)
                {
                    data.Plc.Configuration.DriveSelection = LoadedDrive;
                }
            }

            /// <summary>
            /// Name comparison is exact and case-sensitive.
            /// </summary>
            private bool AlreadyExists(Drive drive)
            {
                foreach (var d in drives)
                {
                    if (drive.Name == d.Name)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Applies the drive's values to Data in memory, reloads the lists so a newly created
            /// drive appears, then selects and marks it as loaded.
            /// </summary>
            private void LoadDrive(Drive drive)
            {
                if (drive != null)
                {
                    data.LoadDriveData(drive);
                    UpdateDriveLists();
                    SelectedDrive = drive;
                    LoadedDrive = drive;
                }
            }

            private void LoadDrive(string name)
            {
                foreach (var drive in drives)
                {
                    if (drive.Name == name)
                    {
                        LoadDrive(drive);
                    }
                }
            }

            private void OnPropertyChanged(string name)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }

            /// <summary>
            /// Rebuilds the full list from the drive manager and splits it by IsCustom; both
            /// property setters raise change notifications.
            /// </summary>
            private void UpdateDriveLists()
            {
                drives = new List<Drive>(Wizard.DriveType.Manager.LoadDrives());
                DefaultDrives = new ObservableCollection<Drive>(drives.Where(x => !x.IsCustom));
                CustomDrives = new ObservableCollection<Drive>(drives.Where(x => x.IsCustom));
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Display and behaviour preferences. Several booleans are stored inverted: ForgetLastJob
        /// and DefaultSimplePLCDiagnostics are true when their parameter is 0, and
        /// DisplayKeyboardJogging is true when the disable parameter is 0; Save writes the inverse
        /// back.
        /// </summary>
        public class CncControlPreferencesData : IPageData
        {
            /// <summary>
            /// Several properties below keep the raw double from Load and convert on every get and
            /// set.
            /// </summary>
            private double allowCycleStartInRunMenuValue;
            private double cnc12ReturnedPassword;
            /// <summary>
            /// Any nonzero stored value reads as true; setting writes 1 or 0.
            /// </summary>
            public bool AllowCycleStartInRunMenu { get { return Convert.ToBoolean(allowCycleStartInRunMenuValue); } set { allowCycleStartInRunMenuValue = Convert.ToInt32(value); } }

            private double displayActiveGCodesValue;
            public DisplayActiveGCodes DisplayActiveGCodes { get { return (DisplayActiveGCodes)(int)displayActiveGCodesValue; } set { displayActiveGCodesValue = ((int)value); } }
            public bool DisplayMachineCoordinates { get; set; }
            private double distanceToGoValue;
            public bool DisplayDistToGo { get; set; }
            public bool SetEnterKey { get; set; }
            private double displayKeyboardJogging;
            public bool DisplayKeyboardJogging { get { return Convert.ToBoolean(displayKeyboardJogging); } set { displayKeyboardJogging = Convert.ToInt32(value); } }
            private double feedrateOverrideMaxValue;
            /// <summary>
            /// The maximum rounds through Convert.ToInt32, while the minimum below truncates with a
            /// cast.
            /// </summary>
            public int FeedrateOverrideMax { get { return Convert.ToInt32(feedrateOverrideMaxValue); } set { feedrateOverrideMaxValue = value; } }
            private double feedrateOverrideMinValue;
            /// <summary>
            /// A cast to int drops any fractional part of the stored value.
            /// </summary>
            public int FeedrateOverrideMin { get { return (int)feedrateOverrideMinValue; } set { feedrateOverrideMinValue = value; } }
            public bool ForgetLastJob { get; set; }
            public int Password { get; set; }

            private double runtimeGraphicsValue;
            /// <summary>
            /// The setter computes the new value from the stored parameter's bit 0, not from
            /// runtimeGraphicsValue, so other bits come from the controller at the time of setting.
            /// </summary>
            public bool RunTimeGraphics { get { return GeneralUtils.IsBitSet((int)runtimeGraphicsValue, 0); } set { runtimeGraphicsValue = GeneralUtils.ModifyBitOfParameter(value, (int)CNC12Parameters.RUN_TIME_GRAPHICS_PARM, 0); } }
            public bool DefaultSimplePLCDiagnostics { get; set; }

            public double ArcDiameter { get; set; }

            public int DroPrecision { get; set; }

            private double PLC_Output_Features;
            public bool Worklight { get; set; }
            public bool Poppins { get; set; }

            private double USB_Startup_param;
            public bool USBStartup { get; set; }

            public bool UnhomeAfterEstop { get; set; }
            public double FilterDate { get; set; }
            public bool PreviewGcode { get; set; }
            public Unit DroDisplayUnit { get; set; }

            /// <summary>
            /// The password is encoded in the configuration password parameter. 54 means none; a
            /// value whose whole and fractional digits match, like 42.42, holds password 42;
            /// anything else reports 137. Reading this property also sets Password.
            /// </summary>
            public bool UsePassword
            {
                get
                {
                    // 54 is the value the setter stores for no password.
                    if (cnc12ReturnedPassword == 54)
                    {
                        Password = 0;
                        return false;
                    }
                    // Example: 42.42 splits into "42" and "42", so Password becomes 42; 0 has no
                    // fractional part and gives 137.
                    var password = cnc12ReturnedPassword.ToString().Split('.');
                    if (password.Length > 1 && password[0] == password[1])
                    {
                        Password = (int)cnc12ReturnedPassword;
                    }
                    else
                    {
                        Password = 137;
                    }
                    return true;

                }
                // False stores 54. True with Password 137 stores 0, which reads back as 137. Any
                // other password p stores p.p, for example 42 becomes 42.42.
                set
                {
                    if (value)
                    {
                        if (Password == 137)
                        {
                            cnc12ReturnedPassword = 0;
                        }
                        else
                        {
                            cnc12ReturnedPassword = Convert.ToDouble(Password.ToString() + "." + Password.ToString());
                        }
                    }
                    else
                    {
                        cnc12ReturnedPassword = 54;
                    }
                }
            }

            /// <summary>
            /// Loads every field from parameters, the wizard password flag into wizard settings,
            /// and the DRO units through GeneralUtils.
            /// </summary>
            public void Load()
            {
                // Bit 2 of the miscellaneous jogging parameter is the USB start-up flag.
                USB_Startup_param = GeneralUtils.GetParameterValue(CNC12Parameters.MISC_JOGGING_OPTIONS);
                USBStartup = GeneralUtils.IsBitSet((int)USB_Startup_param, 2);

                // The wizard password flag is mirrored into wizard settings here and written back
                // from them on Save.
                MainWindow.wizardSettings.Password = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.WIZARD_PASSWORD_PARM));
                cnc12ReturnedPassword = GeneralUtils.GetParameterValue(CNC12Parameters.CONFIG_PASSWORD_PARM);

                // DRO properties: bit 6 shows machine coordinates and bit 3 distance to go.
                distanceToGoValue = GeneralUtils.GetParameterValue(CNC12Parameters.DRO_PROPERTIES_PARM);
                DisplayMachineCoordinates = GeneralUtils.IsBitSet((int)distanceToGoValue, 6);
                DisplayDistToGo = GeneralUtils.IsBitSet((int)distanceToGoValue, 3);
                // Lathes use their own active G-code display parameter.
                if (MainWindow.mainWindow.IsLathe)
                {
                    displayActiveGCodesValue = GeneralUtils.GetParameterValue(CNC12LatheParameters.ACTIVE_G_CODES_DISPLAY_PARM);
                }
                else
                {
                    displayActiveGCodesValue = GeneralUtils.GetParameterValue(CNC12Parameters.ACTIVE_G_CODES_DISPLAY_PARM);
                }

                FilterDate = GeneralUtils.GetParameterValue(CNC12Parameters.CLEAN_FILTER_MESSAGE_PARAM);
                // True when the parameter is 0; Save writes 0 for true.
                DefaultSimplePLCDiagnostics = GeneralUtils.GetParameterValue(CNC12Parameters.DEFAULT_SIMPLE_PLC_DIAGNOSTICS_PARAM) == 0;
                feedrateOverrideMaxValue = GeneralUtils.GetParameterValue(CNC12Parameters.FEEDRATE_KNOB_MAX_PARM);
                feedrateOverrideMinValue = GeneralUtils.GetParameterValue(CNC12Parameters.MIN_OVERRIDE_FEED_HOLD_PARM);
                runtimeGraphicsValue = GeneralUtils.GetParameterValue(CNC12Parameters.RUN_TIME_GRAPHICS_PARM);
                // True when the sticky-last-job parameter is 0.
                ForgetLastJob = GeneralUtils.GetParameterValue(CNC12Parameters.STICKY_LAST_JOB_STATE) == 0;
                allowCycleStartInRunMenuValue = GeneralUtils.GetParameterValue(CNC12Parameters.RUN_MENU_PARAMETERS_CYCLE_START_ENABLED);
                // Inverted: a disable parameter of 0 means the legend is shown.
                displayKeyboardJogging = GeneralUtils.GetParameterValue(CNC12Parameters.DISABLE_KEYBOARD_JOGGING_LEGEND_PARM) == 0 ? 1 : 0;
                SetEnterKey = GeneralUtils.GetParameterValue(CNC12Parameters.ENTER_AS_CYCLE_START) == 1;
                PLC_Output_Features = GeneralUtils.GetParameterValue(CNC12Parameters.PLC_OUTPUT_FEATURE_PARM);
                ArcDiameter = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_THC_ARC_DIAMETER_PARM);
                Worklight = GeneralUtils.IsBitSet((int)PLC_Output_Features, 0);
                Poppins = GeneralUtils.IsBitSet((int)PLC_Output_Features, 1);
                PreviewGcode = GeneralUtils.GetParameterValue(CNC12Parameters.PREVIEW_GCODE) == 1;
                UnhomeAfterEstop = GeneralUtils.GetParameterValue(CNC12Parameters.UNHOME_AFTER_ESTOP_PARAM) == 1;

                DroDisplayUnit = GeneralUtils.GetDROUnits();
                DroPrecision = (int)GeneralUtils.GetParameterValue(CNC12Parameters.DRO_DISPLAY_PRECISION_PARAM);

                // A stored precision of 0 shows as 4, and Save then writes 4.
                if(DroPrecision == 0)
                {
                    DroPrecision = 4;
                }
            }

            /// <summary>
            /// Writes every field; bits of shared words change through ModifyBitOfParameter, which
            /// starts from the stored value.
            /// </summary>
            public void Save()
            {
                // We need to setup the password here to write to CNC12 here and aswell as the LoginForm.cs
                USB_Startup_param = GeneralUtils.ModifyBitOfParameter(USBStartup, (int)CNC12Parameters.MISC_JOGGING_OPTIONS, 2);
                GeneralUtils.SetParameterValue(CNC12Parameters.MISC_JOGGING_OPTIONS, USB_Startup_param);

                // The password value as last set through UsePassword, or as loaded if UsePassword
                // was never set.
                GeneralUtils.SetParameterValue(CNC12Parameters.CONFIG_PASSWORD_PARM, cnc12ReturnedPassword);
                 
                // Each bit is written before the next is changed, so the second change keeps the
                // first.
                distanceToGoValue = GeneralUtils.ModifyBitOfParameter(DisplayMachineCoordinates, (int)CNC12Parameters.DRO_PROPERTIES_PARM, 6);
                GeneralUtils.SetParameterValue(CNC12Parameters.DRO_PROPERTIES_PARM, distanceToGoValue);
                distanceToGoValue = GeneralUtils.ModifyBitOfParameter(DisplayDistToGo, (int)CNC12Parameters.DRO_PROPERTIES_PARM, 3);
                GeneralUtils.SetParameterValue(CNC12Parameters.DRO_PROPERTIES_PARM, distanceToGoValue);

                // Bit 0 work light and bit 1 the second output feature, changed one at a time on
                // the stored word.
                PLC_Output_Features = GeneralUtils.ModifyBitOfParameter(Worklight, (int)CNC12Parameters.PLC_OUTPUT_FEATURE_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.PLC_OUTPUT_FEATURE_PARM, PLC_Output_Features);
                PLC_Output_Features = GeneralUtils.ModifyBitOfParameter(Poppins, (int)CNC12Parameters.PLC_OUTPUT_FEATURE_PARM, 1);
                GeneralUtils.SetParameterValue(CNC12Parameters.PLC_OUTPUT_FEATURE_PARM, PLC_Output_Features);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_THC_ARC_DIAMETER_PARM, ArcDiameter);

                if (MainWindow.mainWindow.IsLathe)
                {
                    GeneralUtils.SetParameterValue(CNC12LatheParameters.ACTIVE_G_CODES_DISPLAY_PARM, (int)DisplayActiveGCodes);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ACTIVE_G_CODES_DISPLAY_PARM, (int)DisplayActiveGCodes);
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.CLEAN_FILTER_MESSAGE_PARAM, FilterDate);
                // The wizard password flag comes from wizard settings, not from a field of this
                // class.
                GeneralUtils.SetParameterValue(CNC12Parameters.WIZARD_PASSWORD_PARM, Convert.ToDouble(MainWindow.wizardSettings.Password));

                GeneralUtils.SetParameterValue(CNC12Parameters.FEEDRATE_KNOB_MAX_PARM, FeedrateOverrideMax);
                GeneralUtils.SetParameterValue(CNC12Parameters.MIN_OVERRIDE_FEED_HOLD_PARM, FeedrateOverrideMin);
                GeneralUtils.SetParameterValue(CNC12Parameters.RUN_TIME_GRAPHICS_PARM, runtimeGraphicsValue);
                // Writes 0 when ForgetLastJob is true and 1 when false, the inverse used in Load.
                GeneralUtils.SetParameterValue(CNC12Parameters.STICKY_LAST_JOB_STATE, !(Convert.ToInt32(ForgetLastJob) == 1) ? 1 : 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.ENTER_AS_CYCLE_START, Convert.ToInt32(SetEnterKey));
                GeneralUtils.SetParameterValue(CNC12Parameters.RUN_MENU_PARAMETERS_CYCLE_START_ENABLED, allowCycleStartInRunMenuValue);
                // Writes 0 when keyboard jogging is displayed and 1 otherwise.
                GeneralUtils.SetParameterValue(CNC12Parameters.DISABLE_KEYBOARD_JOGGING_LEGEND_PARM, !(displayKeyboardJogging == 1) ? 1 : 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.DEFAULT_SIMPLE_PLC_DIAGNOSTICS_PARAM, !(Convert.ToInt32(DefaultSimplePLCDiagnostics) == 1) ? 1 : 0);

                GeneralUtils.SetParameterValue(CNC12Parameters.PREVIEW_GCODE, Convert.ToInt32(PreviewGcode));
                GeneralUtils.SetParameterValue(CNC12Parameters.UNHOME_AFTER_ESTOP_PARAM, Convert.ToInt32(UnhomeAfterEstop));
                GeneralUtils.SetParameterValue(CNC12Parameters.DRO_DISPLAY_PRECISION_PARAM, DroPrecision);
                GeneralUtils.SetDROUnits(DroDisplayUnit);
            }
        }

        /// <summary>
        /// Translates selected PLC input definitions into the controller's input parameters; Load
        /// does nothing. InputOffset is added to IO numbers written to the probe and tool touch-off
        /// parameters, so input 7 becomes 50007, but not to the home-all input.
        /// </summary>
        public class InputDefinitionsData : IPageData
        {
            public Plc.Manager Plc { get; set; }
            public List<string> SortBy { get; set; } = new List<string> { "Name", "Most Common" };
            /// <summary>
            /// Added to probe and touch-off input numbers only.
            /// </summary>
            private const int InputOffset = 50000;

            public InputDefinitionsData(Plc.Manager plc)
            {
                Plc = plc;
            }
            /// <summary>
            /// Nothing to load; selection state lives in the shared PLC manager.
            /// </summary>
            public void Load()
            {
                return;
            }

            /// <summary>
            /// Writes nothing when no definitions are loaded.
            /// </summary>
            public void Save()
            {
                if (Plc.Definitions != null)
                {
                    // OverCorrectTT runs last so its overrides replace what the earlier setters
                    // wrote.
                    SetToolTouchOffTriggered();
                    SetProbeTripped();
                    SetHomeAll();
                    SetProbeDetect();
                    SetToolTouchOffDetect();
                    SetBackGear();
                    OverCorrectTT();
                }

            }

            /// <summary>
            /// Stores 1 when a BackGear definition is selected and 0 otherwise.
            /// </summary>
            private void SetBackGear()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.BACKGEAR_MODE_PARM, Convert.ToInt32(Plc.Definitions.IsSelected("BackGear")));
            }

            /// <summary>
            /// The home-all input is written as a plain IO number without InputOffset, or 0 when
            /// not selected.
            /// </summary>
            private void SetHomeAll()
            {
                var homeAllInput = Plc.Definitions.FindIONumber("HomeAll");
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_HOME_ALL_INPUT, Plc.Definitions.IsSelected("HomeAll") ? homeAllInput : 0);
            }

            /// <summary>
            /// Encodes both inhibit flags in one parameter: both gives 1, probe only 3, touch-off
            /// only 2, neither 0. ProbingData.Load reads 1 or 3 as probe inhibited and
            /// ToolTouchOffData.Load reads 1 or 2 as touch-off inhibited.
            /// </summary>
            private void SetProbeDetect()
            {
                // The four branches cover every combination, so the initial 0 stays only for
                // neither flag set.
                var value = 0;
                if (MainWindow.data.Probing.ProbeInhibit == true && MainWindow.data.ToolTouchOff.TTInhibit == true)
                {
                    value = 1;
                }
                else if (MainWindow.data.Probing.ProbeInhibit == true && MainWindow.data.ToolTouchOff.TTInhibit == false)
                {
                    value = 3;
                }
                else if (MainWindow.data.Probing.ProbeInhibit == false && MainWindow.data.ToolTouchOff.TTInhibit == true)
                {
                    value = 2;
                }
                else if (MainWindow.data.Probing.ProbeInhibit == false && MainWindow.data.ToolTouchOff.TTInhibit == false)
                {
                    value = 0;
                }

                // Reads the inhibit flags of the Probing and ToolTouchOff pages through
                // MainWindow.data; those pages save earlier.
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM, value);
                // FindIONumber runs even when the definition is not selected; only the IsSelected
                // check decides whether the offset number or 0 is written.
                var probeDetectInput = Plc.Definitions.FindIONumber("ProbeDetect") + InputOffset;
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_DETECT_PARM, Plc.Definitions.IsSelected("ProbeDetect") ? probeDetectInput : 0);
            }

            /// <summary>
            /// Example: ProbeTripped on input 3 stores 50003; not selected stores 0.
            /// </summary>
            private void SetProbeTripped()
            {
                if (Plc.Definitions.IsSelected("ProbeTripped"))
                {
                    var probeTrippedInput = Plc.Definitions.FindIONumber("ProbeTripped") + InputOffset;
                    GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_NUMBER_AND_STATE_PARM, probeTrippedInput);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_NUMBER_AND_STATE_PARM, 0);
                }
            }

            /// <summary>
            /// Same pattern as probe detect: offset input number when selected, 0 otherwise.
            /// </summary>
            private void SetToolTouchOffDetect()
            {
                var ttDetectInput = Plc.Definitions.FindIONumber("ToolTouchOffDetect") + InputOffset;
                GeneralUtils.SetParameterValue(CNC12Parameters.TT1_DETECT_INPUT, Plc.Definitions.IsSelected("ToolTouchOffDetect") ? ttDetectInput : 0);
            }

            /// <summary>
            /// The touch-off trigger goes to raw parameter 44 on mill, router and plasma and to 244
            /// on other machine types.
            /// </summary>
            private void SetToolTouchOffTriggered()
            {
                // OverCorrectTT picks the same parameter with the same rule.
                var parameter = MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma ? 44 : 244;
                if (Plc.Definitions.IsSelected("ToolTouchOffTriggered"))
                {
                    var ttTriggeredInput = Plc.Definitions.FindIONumber("ToolTouchOffTriggered") + InputOffset;
                    GeneralUtils.SetParameterValue(parameter, ttTriggeredInput);
                }
                else
                {
                    GeneralUtils.SetParameterValue(parameter, 0);
                }
            }

            private void SetClosedProbe()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.DISPLAY_PROBE_WARNING_PARAM, 0);
                if (Plc.Definitions.IsSelected("ProbeTripped"))
                {
                    Plc.Definitions.Unselect("ProbeTripped");
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_NUMBER_AND_STATE_PARM, 0);
            }

            // Over-correction: If probe, TT-trigger, and TT-detect are all selected, 
            // we need to change TT-trigger to 0, TT-detect to selected, probe to Trigger
            private void OverCorrectTT()
            {
                // Everything below applies only when a probe input is selected.
                if (Plc.Definitions.IsSelected("ProbeTripped")) // If probe is selected, need to overwrite the other 2 inputs
                {
                    // The probe input number with InputOffset, used for the touch-off trigger in
                    // the cases below.
                    var probeTrippedInput = Plc.Definitions.FindIONumber("ProbeTripped") + InputOffset;
                    var parameter = MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma ? 44 : 244;
                    var probeDetectInput = 0;
                    if (Plc.Definitions.IsSelected("ProbeDetect"))
                    {
                        probeDetectInput = Plc.Definitions.FindIONumber("ProbeDetect") + InputOffset;
                    }

                    // Neither touch-off input selected: the probe input also serves as touch-off
                    // trigger and the probe detect input, or 0, as touch-off detect. Only the
                    // trigger selected: touch-off detect is cleared. Only detect selected: the
                    // trigger takes the probe input. Both selected: left as set earlier.
                    if (!Plc.Definitions.IsSelected("ToolTouchOffTriggered") && !Plc.Definitions.IsSelected("ToolTouchOffDetect"))
                    {
                        GeneralUtils.SetParameterValue(parameter, probeTrippedInput); // Overwrites ProbeTripped with TT triggered
                        GeneralUtils.SetParameterValue(CNC12Parameters.TT1_DETECT_INPUT, probeDetectInput); // Overwrites probe detect with TT detect
                    }
                    else if (!Plc.Definitions.IsSelected("ToolTouchOffDetect") && Plc.Definitions.IsSelected("ToolTouchOffTriggered")) // If only probe and touch off triggered selected, change TT detect to 0
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.TT1_DETECT_INPUT, 0);
                    }
                    else if (Plc.Definitions.IsSelected("ToolTouchOffDetect") && !Plc.Definitions.IsSelected("ToolTouchOffTriggered")) // If only probe and touch off detect selected, change TT triggered to above
                    {
                        GeneralUtils.SetParameterValue(parameter, probeTrippedInput);
                    }

                    // A normally closed probe with no detect or touch-off input clears the trigger
                    // parameter again, undoing the first case above.
                    if (MainWindow.data.Probing.ProbeInputType == InputType.NormallyClosed && !Plc.Definitions.IsSelected("ProbeDetect") && !Plc.Definitions.IsSelected("ToolTouchOffTriggered") && !Plc.Definitions.IsSelected("ToolTouchOffDetect"))
                    {
                        GeneralUtils.SetParameterValue(parameter, 0);
                    }
                }
            }

        }

        /// <summary>
        /// Input device choices and laser offsets, each a single parameter.
        /// </summary>
        public class InputDevicesData : IPageData
        {
            public bool TouchScreenEnabled { get; set; }
            public USBOperatorControl USBOperatorControlType { get; set; }
            public bool VirtualControlPanelEnabled { get; set; }
            public double LaserXOffset { get; set; }
            public double LaserYOffset { get; set; }

            public void Load()
            {
                // The enum value is read straight from the jog panel display parameter.
                USBOperatorControlType = (USBOperatorControl)(int)GeneralUtils.GetParameterValue(CNC12Parameters.JOG_PANEL_DISPLAY_OPTIONS_PARM); //this parameter may not be correct
                VirtualControlPanelEnabled = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.OLD_CNC10_BISS_ENABLE_HEX_FILE));
                TouchScreenEnabled = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_SCREEN_OPTIONS_PARM));
                LaserXOffset = GeneralUtils.GetParameterValue(CNC12Parameters.LASER_X_OFFSET);
                LaserYOffset = GeneralUtils.GetParameterValue(CNC12Parameters.LASER_Y_OFFSET);
            }

            /// <summary>
            /// Writes the enum value first; the PCKeyboard case then replaces it.
            /// </summary>
            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.JOG_PANEL_DISPLAY_OPTIONS_PARM, (int)USBOperatorControlType); //this parameter may not be correct
                // PCKeyboard is written as its enum value and then overwritten with 0.
                if (USBOperatorControlType == USBOperatorControl.PCKeyboard)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.JOG_PANEL_DISPLAY_OPTIONS_PARM, 0);
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.OLD_CNC10_BISS_ENABLE_HEX_FILE, Convert.ToDouble(VirtualControlPanelEnabled));
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_SCREEN_OPTIONS_PARM, Convert.ToDouble(TouchScreenEnabled));
                GeneralUtils.SetParameterValue(CNC12Parameters.LASER_X_OFFSET, LaserXOffset);
                GeneralUtils.SetParameterValue(CNC12Parameters.LASER_Y_OFFSET, LaserYOffset);
            }
        }

        /// <summary>
        /// Outputs page; it holds the shared PLC manager for binding, and its Load and Save write
        /// nothing.
        /// </summary>
        public class OutputDefinitionsData : IPageData
        {
            public Plc.Manager Plc { get; set; }
            public List<string> SortBy { get; set; } = new List<string> { "Name", "Most Common" };

            public OutputDefinitionsData(Plc.Manager plc)
            {
                Plc = plc;
            }
            public void Load()
            {
                return;
            }

            /// <summary>
            /// Output assignments are saved with the PLC configuration, not through parameters
            /// here.
            /// </summary>
            public void Save()
            {
            }
        }

        /// <summary>
        /// Paired-axis settings. The slave pairing value is a bitmask on IsAcornSix or IsHickory
        /// and a signed partner axis otherwise; SetReversals decodes it into the partner axis and
        /// direction for the 4th and 5th axes.
        /// </summary>
        public class PairedAxesData : IPageData
        {
            public int AutomaticOrManualSquaring { get; set; }
            public double DeadbandDistance { get; set; }
            public double Distance { get; set; }
            public double Feedrate { get; set; }
            public double MasterAxisPairingValue { get; set; }
            public double MasterInput { get; set; }
            public double PairedAxesMode { get; set; }
            public bool FourthAxisDirectionReversed { get; set; }
            public bool FifthAxisDirectionReversed { get; set; }
            public bool IsAutoSquaringSelected { get; set; }
            public bool Is4thAxisPairingEnabled { get; set; }
            public bool Is5thAxisPairingEnabled { get; set; }
            public int FourthAxisPairedTo { get; set; }
            public int FifthAxisPairedTo { get; set; }
            public double SlaveAxisPairingValue { get; set; }
            public double SlaveInput { get; set; }

            /// <summary>
            /// Loads the squaring parameters, the pairing value and the master axis, then decodes
            /// partners and reversals.
            /// </summary>
            public void Load()
            {
                PairedAxesMode = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXIS_PAIRING_MODE_ENABLED_PARM);
                AutomaticOrManualSquaring = (int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_AUTO_OR_MAN_PARM);
                IsAutoSquaringSelected = Convert.ToBoolean(AutomaticOrManualSquaring);
                Distance = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_DISTANCE_PARM);
                Feedrate = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_FEEDRATE_PARM);
                DeadbandDistance = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_DEADBAND_PARM);
                SlaveInput = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_INPUT);
                MasterInput = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_INPUT);
                // IsAcornSix or IsHickory read a bitmask: bits 0 and 1 mark a 4th-axis pairing and
                // bits 4 to 6 a 5th. Others read one value where nonzero means 4th-axis pairing.
                // Both flags are only ever set true here, never back to false.
                if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                {
                    SlaveAxisPairingValue = (int)GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_PAIRING_PARM);
                    if (GeneralUtils.IsBitSet((int)SlaveAxisPairingValue, 0) || GeneralUtils.IsBitSet((int)SlaveAxisPairingValue, 1))
                    {
                        Is4thAxisPairingEnabled = true;
                    }
                    if (GeneralUtils.IsBitSet((int)SlaveAxisPairingValue, 4) || GeneralUtils.IsBitSet((int)SlaveAxisPairingValue, 5) || GeneralUtils.IsBitSet((int)SlaveAxisPairingValue, 6))
                    {
                        Is5thAxisPairingEnabled = true;
                    }
                }
                else
                {
                    // Other setups store the 4th axis's signed partner here, for example -3 when
                    // paired with axis 3 and reversed.
                    SlaveAxisPairingValue = (int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PAIRING_4_PARM);
                    if (SlaveAxisPairingValue != 0)
                    {
                        Is4thAxisPairingEnabled = true;
                    }
                }
                // Also read by the home helpers in Data to keep an N-labelled master axis.
                MasterAxisPairingValue = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_AXIS_VALUE);
                SetReversals();
            }

            /// <summary>
            /// Decodes partners from the absolute pairing value, since Save may store a negative
            /// one. The 4th axis is paired to axis 3 for bits 0 and 1 together, 2 for bit 1 alone
            /// and 1 for bit 0 alone. The 5th is paired to 4 for bit 6, 3 for bits 4 and 5, 2 for
            /// bit 5 and 1 for bit 4.
            /// </summary>
            private void SetReversals()
            {
                MainWindow.skin.axis.GetAxisReversal(CentroidAPI.CNCPipe.Axes.AXIS_1, out bool isAxis1Reversed);
                MainWindow.skin.axis.GetAxisReversal(CentroidAPI.CNCPipe.Axes.AXIS_2, out bool isAxis2Reversed);
                MainWindow.skin.axis.GetAxisReversal(CentroidAPI.CNCPipe.Axes.AXIS_3, out bool isAxis3Reversed);
                MainWindow.skin.axis.GetAxisReversal(CentroidAPI.CNCPipe.Axes.AXIS_4, out bool isAxis4Reversed);
                MainWindow.skin.axis.GetAxisReversal(CentroidAPI.CNCPipe.Axes.AXIS_5, out bool isAxis5Reversed);
                // Example: a stored -3 becomes 3, bits 0 and 1, so the 4th axis is paired to axis
                // 3.
                var slaveAxisPairingValueAbs = (int)Math.Abs(SlaveAxisPairingValue);
                // Direction counts as reversed when the two paired axes' reversal flags differ.
                if (GeneralUtils.IsBitSet(slaveAxisPairingValueAbs, 0) && GeneralUtils.IsBitSet(slaveAxisPairingValueAbs, 1))
                {
                    if (isAxis3Reversed == isAxis4Reversed)
                    {
                        FourthAxisDirectionReversed = false;
                    }
                    else
                    {
                        FourthAxisDirectionReversed = true;
                    }
                    FourthAxisPairedTo = 3;
                }
                else if (GeneralUtils.IsBitSet(slaveAxisPairingValueAbs, 1))
                {
                    if (isAxis2Reversed == isAxis4Reversed)
                    {
                        FourthAxisDirectionReversed = false;
                    }
                    else
                    {
                        FourthAxisDirectionReversed = true;
                    }
                    FourthAxisPairedTo = 2;
                }
                else if (GeneralUtils.IsBitSet(slaveAxisPairingValueAbs, 0))
                {
                    if (isAxis1Reversed == isAxis4Reversed)
                    {
                        FourthAxisDirectionReversed = false;
                    }
                    else
                    {
                        FourthAxisDirectionReversed = true;
                    }
                    FourthAxisPairedTo = 1;
                }
                else
                {
                    FourthAxisDirectionReversed = false;
                    FourthAxisPairedTo = 0;
                }

                // Bit 6 is checked first, so it wins over any of bits 4 and 5.
                if (GeneralUtils.IsBitSet(slaveAxisPairingValueAbs, 6))
                {
                    if (isAxis4Reversed == isAxis5Reversed)
                    {
                        FifthAxisDirectionReversed = false;
                    }
                    else
                    {
                        FifthAxisDirectionReversed = true;
                    }
                    FifthAxisPairedTo = 4;
                }
                else if (GeneralUtils.IsBitSet(slaveAxisPairingValueAbs, 5) && GeneralUtils.IsBitSet(slaveAxisPairingValueAbs, 4))
                {
                    if (isAxis3Reversed == isAxis5Reversed)
                    {
                        FifthAxisDirectionReversed = false;
                    }
                    else
                    {
                        FifthAxisDirectionReversed = true;
                    }
                    FifthAxisPairedTo = 3;
                }
                else if (GeneralUtils.IsBitSet(slaveAxisPairingValueAbs, 5))
                {
                    if (isAxis2Reversed == isAxis5Reversed)
                    {
                        FifthAxisDirectionReversed = false;
                    }
                    else
                    {
                        FifthAxisDirectionReversed = true;
                    }
                    FifthAxisPairedTo = 2;
                }
                else if (GeneralUtils.IsBitSet(slaveAxisPairingValueAbs, 4))
                {
                    if (isAxis1Reversed == isAxis5Reversed)
                    {
                        FifthAxisDirectionReversed = false;
                    }
                    else
                    {
                        FifthAxisDirectionReversed = true;
                    }
                    FifthAxisPairedTo = 1;
                }
                else
                {
                    FifthAxisDirectionReversed = false;
                    FifthAxisPairedTo = 0;
                }
            }

            public void Save()
            {
                // Restore the Slave H pair setting
                var slaveHomePairValue = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_SLAVE_HOME_PAIR);
                var refSwitchDetect = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PAIRING_4_PARM);
                // When both parameters are nonzero, the slave home pair value is shifted left by 8
                // and the home input of row |pairing value| - 1 is added. Example: 2 and -4 give
                // 512 plus GetHomeInput(3); a home input of 9 stores 521. GetHomeInput rebuilds
                // HomeLimitTable.
                if (slaveHomePairValue != 0 && refSwitchDetect != 0)
                {
                    var slaveHomePairValueTemp = (int)slaveHomePairValue;
                    var refSwitchDetectTemp = (int)refSwitchDetect;
                    slaveHomePairValueTemp <<= 8;
                    refSwitchDetectTemp = Math.Abs(refSwitchDetectTemp);
                    refSwitchDetectTemp = MainWindow.data.GetHomeInput(refSwitchDetectTemp - 1);
                    slaveHomePairValueTemp += Math.Abs(refSwitchDetectTemp);
                    GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_SLAVE_HOME_PAIR, slaveHomePairValueTemp);
                }
                // The squaring settings are written back unchanged from Load or the page.
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_AUTO_OR_MAN_PARM, AutomaticOrManualSquaring);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_DISTANCE_PARM, Distance);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_FEEDRATE_PARM, Feedrate);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_DEADBAND_PARM, DeadbandDistance);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_INPUT, SlaveInput);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_INPUT, MasterInput);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXIS_PAIRING_MODE_ENABLED_PARM, PairedAxesMode);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_AXIS_VALUE, MasterAxisPairingValue);
                // Check if the paired axes is reversed, some trickery here as we are returning the same index for X and XY, 
                // so you need to use absolute value and checking if the direction is reversed
                // 1 for Positive direction, -1 for Negative direction
                if (FourthAxisDirectionReversed)
                {
                    // Reversal is stored as the sign: paired to axis 3 and reversed becomes -3,
                    // which SetReversals reads back through Math.Abs.
                    FourthAxisPairedTo = Math.Abs(FourthAxisPairedTo) * -1;
                }
                if (FifthAxisDirectionReversed)
                {
                    FifthAxisPairedTo = Math.Abs(FifthAxisPairedTo) * -1;
                }
                // A master value of 4 writes the 4th axis's partner; any other writes the 5th's.
                if (MasterAxisPairingValue == 4)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_AXIS_VALUE, FourthAxisPairedTo);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_AXIS_VALUE, FifthAxisPairedTo);
                }
                // IsAcornSix or IsHickory write the absolute bitmask; others write the signed
                // 4th-axis partner, for example -3.
                if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_PAIRING_PARM, Math.Abs(SlaveAxisPairingValue));
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PAIRING_4_PARM, FourthAxisPairedTo);
                }
            }
        }

        /// <summary>
        /// Probing page: probe type, rates, distances, protection flags and per-axis jog rates for
        /// probing.
        /// </summary>
        public class ProbingData : IPageData
        {
            /// <summary>
            /// Raw inhibit code loaded from the parameter InputDefinitionsData writes.
            /// </summary>
            private int _probeinhibt = 0;
            public InputType ProbeInputType { get; set; }
            public ProbeType ProbeType { get; set; } = ProbeType.Conductive;
            public double SlowProbeRate { get; set; }
            public double FastProbeRate { get; set; }
            public double ProbingDistance { get; set; }
            public double ProbeToolNum { get; set; }
            public double ProbeRecoveryDistance { get; set; }
            public double ProbeInput { get; set; }
            public bool ProbeWarning { get; set; }
            public bool? ProbeProtection { get; set; }
            public bool ProbeProtectionBasedOnToolNumber { get; set; }
            public bool ProbeInhibit { get; set; }
            public double[] ProbeSlowJog { get; set; } = new double[8];
            public double[] ProbeFastMinusJog { get; set; } = new double[8];
            public double[] ProbeFastPlusJog { get; set; } = new double[8];

            /// <summary>
            /// Reads every probe parameter, the inhibit code and eight slots of jog rates.
            /// </summary>
            public void Load()
            {
                // The input type is cast straight from the stored number.
                ProbeInputType = (InputType)(int)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INPUT_TYPE);
                ProbeType = (ProbeType)(int)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_TYPE);
                SlowProbeRate = GeneralUtils.GetParameterValue(CNC12Parameters.SLOW_PROBING_RATE_PARM);
                FastProbeRate = GeneralUtils.GetParameterValue(CNC12Parameters.FAST_PROBING_RATE_PARM);
                ProbingDistance = GeneralUtils.GetParameterValue(CNC12Parameters.PROBING_MAX_SEARCH_DISTANCE_PARM);
                ProbeToolNum = GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_TOOL_NUMBER_PARM);
                ProbeRecoveryDistance = GeneralUtils.GetParameterValue(CNC12Parameters.PROBING_RECOVERY_DISTANCE_PARM);
                // The same inhibit parameter is read again below into _probeinhibt.
                ProbeInput = GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM);
                ProbeProtection = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_PROTECTION_PARM));
                ProbeWarning = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.DISPLAY_PROBE_WARNING_PARAM));
                _probeinhibt = (int)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM);

                // Inhibit codes 1 and 3 mean probe inhibited, matching
                // InputDefinitionsData.SetProbeDetect.
                if (_probeinhibt == 1)
                {
                    ProbeInhibit = true;
                }
                else if (_probeinhibt == 3)
                {
                    ProbeInhibit = true;
                }
                else
                {
                    ProbeInhibit = false;
                }

                // Bit 4 of the reset-modal parameter; ToolTouchOffData uses bit 1 of the same
                // parameter.
                var paramValue = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM);
                ProbeProtectionBasedOnToolNumber = GeneralUtils.IsBitSet(paramValue, 4);

                // Jog rates are read for axis enum values 0 to 7 into the three eight-slot arrays.
                for (var i = 0; i < 8; i++)
                {
                    MainWindow.skin.axis.GetRate((CentroidAPI.CNCPipe.Axes)i, CentroidAPI.CNCPipe.Axis.Rate.JOG_SLOW, out ProbeSlowJog[i]);
                    MainWindow.skin.axis.GetRate((CentroidAPI.CNCPipe.Axes)i, CentroidAPI.CNCPipe.Axis.Rate.JOG_FAST_MINUS, out ProbeFastMinusJog[i]);
                    MainWindow.skin.axis.GetRate((CentroidAPI.CNCPipe.Axes)i, CentroidAPI.CNCPipe.Axis.Rate.JOG_FAST_PLUS, out ProbeFastPlusJog[i]);
                }
            }

            /// <summary>
            /// Writes the probe parameters, updates the probe input's state, then the bit and the
            /// jog rates; the inhibit code is left to InputDefinitionsData.
            /// </summary>
            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_INPUT_TYPE, (int)ProbeInputType);
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_TYPE, (int)ProbeType);
                GeneralUtils.SetParameterValue(CNC12Parameters.SLOW_PROBING_RATE_PARM, SlowProbeRate);
                GeneralUtils.SetParameterValue(CNC12Parameters.FAST_PROBING_RATE_PARM, FastProbeRate);
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBING_MAX_SEARCH_DISTANCE_PARM, ProbingDistance);
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_TOOL_NUMBER_PARM, ProbeToolNum);
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBING_RECOVERY_DISTANCE_PARM, ProbeRecoveryDistance);
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_PROTECTION_PARM, Convert.ToDouble(ProbeProtection));
                GeneralUtils.SetParameterValue(CNC12Parameters.DISPLAY_PROBE_WARNING_PARAM, Convert.ToDouble(ProbeWarning));

                // The probe's configuration input gets the State opposite to ProbeInputType; First
                // throws when no configuration input has the probe's IO number.
                if (MainWindow.plc.Definitions != null && MainWindow.plc.Definitions.IsSelected("ProbeTripped"))
                {
                    var inputNum = MainWindow.plc.Definitions.FindIONumber("ProbeTripped");
                    var probeInput = MainWindow.plc.Configuration.Inputs.First(x => x.IONumber == inputNum);
                    probeInput.State = ProbeInputType == InputType.NormallyOpen ? InputType.NormallyClosed : InputType.NormallyOpen;
                }

                // Bit 4 is changed on a freshly read value, and ToolTouchOffData changes bit 1 of
                // the same parameter the same way, so neither loses the other's bit.
                var value = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM);
                value = GeneralUtils.ModifyBit(value, 4, ProbeProtectionBasedOnToolNumber);
                GeneralUtils.SetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM, value);

                // Writes the eight slots back for the same axis enum values 0 to 7.
                for (var i = 0; i < 8; i++)
                {
                    MainWindow.skin.axis.SetRate((CentroidAPI.CNCPipe.Axes)i, CentroidAPI.CNCPipe.Axis.Rate.JOG_SLOW, ProbeSlowJog[i]);
                    MainWindow.skin.axis.SetRate((CentroidAPI.CNCPipe.Axes)i, CentroidAPI.CNCPipe.Axis.Rate.JOG_FAST_MINUS, ProbeFastMinusJog[i]);
                    MainWindow.skin.axis.SetRate((CentroidAPI.CNCPipe.Axes)i, CentroidAPI.CNCPipe.Axis.Rate.JOG_FAST_PLUS, ProbeFastPlusJog[i]);
                }
            }
        }

        /// <summary>
        /// Tool touch-off page. Lathes use stylus and clearance parameters, while mill, router and
        /// plasma use the options word and reference point 3.
        /// </summary>
        public class ToolTouchOffData : IPageData
        {
            /// <summary>
            /// Bit numbers inside touchOffOptions for the two properties below.
            /// </summary>
            private const int subtractTTDeviceHeightBitNum = 1;
            private const int useTTDeviceForZRefBitNum = 0;
            /// <summary>
            /// Loaded only on non-lathe machines and written only on mill, router and plasma.
            /// </summary>
            private int touchOffOptions;
            private int _ttinhibit = 0;
            public bool SubtractTTDeviceHeight
            {
                get { return GeneralUtils.IsBitSet(touchOffOptions, subtractTTDeviceHeightBitNum); }
                set { touchOffOptions = GeneralUtils.ModifyBit(touchOffOptions, subtractTTDeviceHeightBitNum, value); }
            }
            /// <summary>
            /// Shares the detector-height parameter with TorchTouchOffData, which saves later and
            /// wins on plasma.
            /// </summary>
            public double ToolTouchOffHeight { get; set; }
            public InputType ToolTouchOffInputType { get; set; }
            public int ToolTouchOffType { get; set; }
            public bool TTInhibit { get; set; }
            public double FixedTTXPOS { get; set; }
            public double FixedTTYPOS { get; set; }
            public double FixedTTZPOS { get; set; }
            public bool DetectorLocationReturnPoint { get; set; }
            public bool ToolMeasurementReferenceMethod { get; set; }
            public double TTSafetyClearance { get; set; }
            public bool UseTTDeviceForZRef
            {
                get { return GeneralUtils.IsBitSet(touchOffOptions, useTTDeviceForZRefBitNum); }
                set { touchOffOptions = GeneralUtils.ModifyBit(touchOffOptions, useTTDeviceForZRefBitNum, value); }
            }

            public double XStylusSize { get; set; }
            public double ZStylusSize { get; set; }

            /// <summary>
            /// Loads the input type, touch-off type, detector height and reset-modal bit, then
            /// machine-specific values and the inhibit code.
            /// </summary>
            public void Load()
            {
                ToolTouchOffInputType = (InputType)(int)GeneralUtils.GetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE);
                ToolTouchOffType = (int)GeneralUtils.GetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_TYPE);
                // The detector height is stored negated; for example a stored -1.5 shows as 1.5,
                // and Save negates it again.
                ToolTouchOffHeight = GeneralUtils.GetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM) * -1;
                var paramValue = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM);
                ToolMeasurementReferenceMethod = GeneralUtils.IsBitSet(paramValue, 1);

                // Lathes read stylus and clearance values; the other branch reads the options word
                // and reference point 3.
                if (MainWindow.mainWindow.IsLathe)
                {
                    TTSafetyClearance = GeneralUtils.GetParameterValue(CNC12LatheParameters.TT_AUTO_MEASURE_SAFETY_CLEARANCE_AMOUNT_PARM);
                    XStylusSize = GeneralUtils.GetParameterValue(CNC12LatheParameters.TT_STYLUS_WIDTH_PARM);
                    ZStylusSize = GeneralUtils.GetParameterValue(CNC12LatheParameters.TT_STYLUS_THICKNESS_PARM);
                }
                else
                {
                    // CNC12Parameters.TOOL_TOUCH_OFF_MEASURE_PROPERTIES_PARM was throwing error, its exclusive to Mill
                    touchOffOptions = (int)GeneralUtils.GetParameterValue(CNC12MillParameters.TOOL_MEASURE_PROPERTIES_PARM);
                    // Any nonzero return point parameter reads as true; Save writes 3 for true.
                    DetectorLocationReturnPoint = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.DETECTOR_REF_NUM_PARM));

                    MainWindow.skin.wcs.GetWorkpieceReference(3, 1, out double ttX); // Note that MainWindow.skin.wcs.GetWorkpieceReference(3, n) n => X = 1, Y = 2, Z = 3
                    FixedTTXPOS = ttX;
                    MainWindow.skin.wcs.GetWorkpieceReference(3, 2, out double ttY);
                    FixedTTYPOS = ttY;
                    MainWindow.skin.wcs.GetWorkpieceReference(3, 3, out double ttZ);
                    FixedTTZPOS = ttZ;
                }

                // Raw inhibit code from the parameter InputDefinitionsData writes.
                _ttinhibit = (int)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM);

                // Codes 1 and 2 mean touch-off inhibited, matching
                // InputDefinitionsData.SetProbeDetect.
                if (_ttinhibit == 1)
                {
                    TTInhibit = true;
                }
                else if (_ttinhibit == 2)
                {
                    TTInhibit = true;
                }
                else
                {
                    TTInhibit = false;
                }
            }

            /// <summary>
            /// Writes the touch-off parameters and definition state; the inhibit code is left to
            /// InputDefinitionsData.
            /// </summary>
            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_TYPE, ToolTouchOffType);
                GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE, (int) ToolTouchOffInputType);
                // Example: a height of 1.5 stores -1.5.
                GeneralUtils.SetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM, -1 * ToolTouchOffHeight);

                var value = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM);
                value = GeneralUtils.ModifyBit(value, 1, ToolMeasurementReferenceMethod);
                GeneralUtils.SetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM, value);

                // The trigger definition's State is set opposite to the chosen input type, the
                // same rule as the probe and the torch float switch.
                if (MainWindow.plc.Definitions != null && MainWindow.plc.Definitions.IsSelected("ToolTouchOffTriggered"))
                {
                    var definition = MainWindow.plc.Definitions.Selected.First(x => x.Function.Name == "ToolTouchOffTriggered");
                    definition.State = (ToolTouchOffInputType == InputType.NormallyOpen ? InputType.NormallyClosed : InputType.NormallyOpen);
                }

                // Lathe-only values.
                if (MainWindow.mainWindow.IsLathe)
                {
                    GeneralUtils.SetParameterValue(CNC12LatheParameters.TT_AUTO_MEASURE_SAFETY_CLEARANCE_AMOUNT_PARM, TTSafetyClearance);
                    GeneralUtils.SetParameterValue(CNC12LatheParameters.TT_STYLUS_WIDTH_PARM, XStylusSize);
                    GeneralUtils.SetParameterValue(CNC12LatheParameters.TT_STYLUS_THICKNESS_PARM, ZStylusSize);
                }

                // Mill, router and plasma write the options word and reference point 3 XYZ.
                if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma)
                {
                    GeneralUtils.SetParameterValue(CNC12MillParameters.TOOL_MEASURE_PROPERTIES_PARM, touchOffOptions);
                    // The return point flag is stored as 0 or 3.
                    GeneralUtils.SetParameterValue(CNC12Parameters.DETECTOR_REF_NUM_PARM, Convert.ToInt32(DetectorLocationReturnPoint) == 0 ? 0 : 3);
                    MainWindow.skin.wcs.SetWorkpieceReference(3, 1, FixedTTXPOS);
                    MainWindow.skin.wcs.SetWorkpieceReference(3, 2, FixedTTYPOS);
                    MainWindow.skin.wcs.SetWorkpieceReference(3, 3, FixedTTZPOS);
                }
            }
        }

        /// <summary>
        /// USB MPG settings: type, performance mode and two bits of the MPG enable parameter.
        /// </summary>
        public class WirelessMpgData : IPageData
        {
            public UsbMpgPerformance UsbMpgPerformance { get; set; }
            public UsbMpgType UsbMpgType { get; set; }
            public bool LockOutZx100 { get; set; }
            public bool UseMacro1AsTorchOn { get; set; }

            /// <summary>
            /// Loads the type from the velocity mask and type code, then the performance mode and
            /// the enable bits.
            /// </summary>
            public void Load()
            {
                // Holds bits 1 and 3, read below.
                var macroJogMpg = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_ENABLE_PARM);
                var mpgVelocity = GeneralUtils.GetParameterValue(CNC12Parameters.OLD_CNC10_BISS_VELOCITY_PARM);
                // A zero velocity mask means no USB MPG. Otherwise the type code 0 to 3 maps to
                // CWP4, WMP4, WMP6 and WMP4PLASMA, and any other code leaves UsbMpgType unchanged.
                if (mpgVelocity != 0)
                {
                    switch (GeneralUtils.GetParameterValue(CNC12Parameters.MPG_TYPE_PARM))
                    {
                        case 0.0:
                            UsbMpgType = UsbMpgType.CWP4;
                            break;
                        case 1.0:
                            UsbMpgType = UsbMpgType.WMP4;
                            break;
                        case 2.0:
                            UsbMpgType = UsbMpgType.WMP6;
                            break;
                        case 3.0:
                            UsbMpgType = UsbMpgType.WMP4PLASMA;
                            break;
                    }
                }
                else
                {
                    UsbMpgType = UsbMpgType.None;
                }

                // The performance mode is cast straight from the stored number.
                UsbMpgPerformance = (UsbMpgPerformance)(int)GeneralUtils.GetParameterValue(CNC12Parameters.MPG_PERFORMANCE_MODE_PARAM);
                // Bit 1 locks out the x100 step on Z; bit 3 is read only on plasma.
                LockOutZx100 = GeneralUtils.IsBitSet((int)macroJogMpg, 1);
                if (MainWindow.mainWindow.IsPlasma)
                {
                    UseMacro1AsTorchOn = GeneralUtils.IsBitSet((int)macroJogMpg, 3);
                }
            }

            /// <summary>
            /// Builds a velocity mask from the axis labels, writes the type or clears the mask,
            /// then the enable bits.
            /// </summary>
            public void Save()
            {
                // One bit per axis with a label other than N: axis 1 adds 1, axis 2 adds 2, and so
                // on up to 32 for axis 6. Example: only axes 1 to 3 labelled gives 7.
                var mpgVelocity = 0.0;

                if (MainWindow.data.Axis1.Label != 'N')
                {
                    mpgVelocity += 1;
                }
                if (MainWindow.data.Axis2.Label != 'N')
                {
                    mpgVelocity += 2;
                }
                if (MainWindow.data.Axis3.Label != 'N')
                {
                    mpgVelocity += 4;
                }
                if (MainWindow.data.Axis4.Label != 'N')
                {
                    mpgVelocity += 8;
                }
                if (MainWindow.data.Axis5.Label != 'N')
                {
                    mpgVelocity += 16;
                }
                if (MainWindow.data.Axis6.Label != 'N')
                {
                    mpgVelocity += 32;
                }

                // A chosen USB MPG writes its type, mask and MPG1 overrides; None clears only the
                // mask.
                if (UsbMpgType != UsbMpgType.None)
                {
                    // The type is stored as the enum's integer value minus one.
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_TYPE_PARM, (int)UsbMpgType - 1);
                    GeneralUtils.SetParameterValue(CNC12Parameters.OLD_CNC10_BISS_VELOCITY_PARM, mpgVelocity);
                    // Whenever a USB MPG is chosen, hardwired MPG1 is switched off and its detents
                    // and counts set to 100; HardwiredMPGData saves later and writes input 15
                    // again in that case.
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_ENCODER_INPUT, 15); // 0-7 is X-Z jog, 15 is None for MPG_1_ENCODER_INPUT
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_MPG_DETENTS, 100);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_MPG_COUNTS, 100);
                }
                else
                {
                    // A zero mask is what Load reads as no USB MPG.
                    GeneralUtils.SetParameterValue(CNC12Parameters.OLD_CNC10_BISS_VELOCITY_PARM, 0);
                }

                GeneralUtils.SetParameterValue(CNC12Parameters.MPG_PERFORMANCE_MODE_PARAM, (int)UsbMpgPerformance);

                // Bits 1 and 3 are changed on a freshly read value; bit 3 only on plasma, so other
                // machine types keep the stored bit.
                var value = (int)GeneralUtils.GetParameterValue(CNC12Parameters.MPG_ENABLE_PARM);
                value = GeneralUtils.ModifyBit(value, 1, LockOutZx100);
                if (MainWindow.mainWindow.IsPlasma)
                {
                    value = GeneralUtils.ModifyBit(value, 3, UseMacro1AsTorchOn);
                }

                GeneralUtils.SetParameterValue(CNC12Parameters.MPG_ENABLE_PARM, value);
            }
        }
    }
}
