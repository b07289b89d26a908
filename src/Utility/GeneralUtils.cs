using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Wizard.Exceptions;
using Wizard.Resources.Strings;
using Axes = CentroidAPI.CNCPipe.Axes;
using ReturnCode = CentroidAPI.CNCPipe.ReturnCode;
using UnlockVersions = CentroidAPI.CNCPipe.Sys.UnlockVersions;
using UnitsOfMeasure = CentroidAPI.CNCPipe.State.UnitsOfMeasure;

namespace Wizard.Utility
{
    static class GeneralUtils
    {
        /// <summary>
        /// Sets focus of wizard to foreground of screen.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr hwnd);

        /// <summary>
        /// Windows API for allowing the sophisticated handling of windows. In this case it is used to
        /// show the window in the application.
        /// </summary>
        [DllImport("user32")]
        private static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);

        [DllImport("user32")]
        private static extern bool IsIconic(System.IntPtr hWnd);

        /// <summary>
        /// Gets the position of the mouse.
        /// </summary>
        public static Point GetMousePosition(System.Windows.Media.Visual visual)
        {
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            // Mouse position is in device pixels; the composition target's TransformFromDevice
            // converts it to device-independent units so it matches WPF layout on scaled displays.
            // FromVisual returns null when the visual is not connected to a presentation source,
            // so call this only after the visual is loaded.
            return PresentationSource.FromVisual(visual)
                .CompositionTarget.TransformFromDevice
                .Transform(new Point(point.X, point.Y));
        }

        /// <summary>
        /// Collapses a grid column to a width of 0.
        /// </summary>
        internal static void CollapseGridColumn(Grid grid, UIElement objectInColumn)
        {
            // Width 0 hides the whole column, including every other element that shares it. Keep
            // the original GridLength so UnCollapseGridColumn can restore it.
            grid.ColumnDefinitions[Grid.GetColumn(objectInColumn)].Width = new GridLength(0);
        }

        /// <summary>
        /// Collapses a grid row to a height of 0.
        /// </summary>
        internal static void CollapseGridRow(Grid grid, UIElement objectInRow)
        {
            // Height 0 hides the whole row for every element in it. Keep the original GridLength
            // for UnCollapseGridRow.
            grid.RowDefinitions[Grid.GetRow(objectInRow)].Height = new GridLength(0);
        }

        /// <summary>
        /// Extension method string that compares stings while ignoring case.
        /// </summary>
        internal static bool ContainsSubString(this string theString, string subString)
        {
            // Ordinal comparison that ignores case and does not depend on culture. An empty
            // subString always matches, because IndexOf returns 0.
            return theString.IndexOf(subString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Copies the contents of a list into another list.
        /// </summary>
        internal static void DuplicateTo<T>(this List<T> source, List<T> destination)
        {
            // Compares the runtime types of the two lists, not their contents. With the generic
            // signature both are normally List<T>, so this only throws for a derived list type.
            if (source.GetType() != destination.GetType())
            {
                throw new ArgumentException(Messages.DirNotMatch);
            }
            // Destination is cleared first, so it ends up as an exact copy. Both lists then hold
            // the same element references.
            destination.Clear();
            destination.AddRange(source);
        }

        /// <summary>
        /// Returns the longest string in a list of strings.
        /// </summary>
        internal static string FindLongestString(this List<string> list)
        {
            // Ties keep the earlier string, because the current string must be strictly longer to
            // replace it. An empty list returns "", and a null entry throws on .Length.
            return list.Aggregate("", (max, cur) => max.Length > cur.Length ? max : cur);
        }

        /// <summary>
        /// Brings CNC Pathmate - Retrofit to foreground of screen if open.
        /// </summary>
        internal static void FocusCNC12()
        {
            // All four names are tried in turn, so each one that is running gets focused. The last
            // one found ends up in front.
            FocusProcess("cncm");
            FocusProcess("cnct");
            FocusProcess("cncr");
            FocusProcess("cncp");
        }

        /// <summary>
        /// Finds process by name if exists.
        /// </summary>
        internal static void FocusProcess(string processName)
        {
            //Gets all instances if process that is called then gets the first one in the list
            //When programs like  the pendant or CNC RETROFIT are open they are considered processes
            Process process = Process.GetProcessesByName(processName).FirstOrDefault();

            // Only the first process with the given name is used. Nothing happens when no process
            // with that name exists.
            if (process != null)
            {
                //If the the main window is available,then set it to the foreground, otherwise restart fresh in the foreground
                //Prevents windows from being minmized or not visable
                if (IsIconic(process.MainWindowHandle))
                {
                    // Command 9 is SW_RESTORE, which restores a minimized window to its normal
                    // size and position.
                    ShowWindow(process.MainWindowHandle, 9);
                }
                SetForegroundWindow(process.MainWindowHandle);
            }
        }

        /// <summary>
        /// Brings CNCWizard to foreground of screen.
        /// </summary>
        internal static void FocusWizard()
        {
            FocusProcess("CNCWizard");
        }

        /// <summary>
        /// Gets the value of a parameter.
        /// </summary>
        internal static double GetParameterValue(int parameter)
        {
            // The value is read before the return code is checked, so the message shows whatever
            // the API left in value on failure.
            ReturnCode returnCode = MainWindow.skin.parameter.GetMachineParameterValue(parameter, out double value);
            if (returnCode != ReturnCode.Success)
            {
                throw new WizardException(string.Format(Messages.GettingParamFailed, parameter, value, returnCode));
            }
            return value;
        }

        /// <summary>
        /// Gets the value of a parameter.
        /// </summary>
        /// <param name="parameter">Machine parameter position number in CNC 12.</param>
        internal static double GetParameterValue(CNC12Parameters parameter)
        {
            return GetParameterValue((int)parameter);
        }

        /// <summary>
        /// Gets the value of a parameter.
        /// </summary>
        /// <param name="parameter">Machine parameter position number in CNC 12.</param>
        internal static double GetParameterValue(CNC12MillParameters parameter)
        {
            return GetParameterValue((int)parameter);
        }

        /// <summary>
        /// Gets the value of a parameter.
        /// </summary>
        /// <param name="parameter">Machine parameter position number in CNC 12.</param>
        internal static double GetParameterValue(CNC12LatheParameters parameter)
        {
            return GetParameterValue((int)parameter);
        }

        /// <summary>
        /// Retrieves the workpiece reference point for the given axis.
        /// </summary>
        internal static double GetWorkpieceReferencePoint(ReferencePoints reference,int axis)
        {
            // The API numbers reference points from 1, while the ReferencePoints enum starts at 0.
            // The return code is ignored, so a failed read returns whatever the API left in value.
            MainWindow.skin.wcs.GetWorkpieceReference((int)reference + 1, axis, out double value);
            return value;
        }

        /// <summary>
        /// Sets the workpiece reference point for the given axis.
        /// </summary>
        internal static void SetWorkpieceReferencePoint(ReferencePoints reference, int axis, double point)
        {
            // Same offset of 1 as the getter. The return code is ignored.
            MainWindow.skin.wcs.SetWorkpieceReference((int)reference + 1, axis, point);
        }

        /// <summary>
        /// Checks if bit at requested number is set.
        /// </summary>
        internal static bool IsBitSet(int num, int bitnum)
        {
            // bitnum must be in 0 to 31. C# masks the shift count to 5 bits, so 32 wraps around to
            // bit 0.
            return ((num & (1 << bitnum)) != 0);
        }

        /// <summary>
        /// Checks if process is already running.
        /// </summary>
        internal static bool IsProcessAlreadyRunning(string processName)
        {
            // Uses > 1 because the calling process usually counts itself. For example, two running
            // copies of CNCWizard give a length of 2, which returns true.
            return Process.GetProcessesByName(processName).Length > 1;
        }

        /// <summary>
        /// Launches a program and returns a process.
        /// </summary>
        internal static Process LaunchSoftware(string path, string cncSoftwareName)
        {
            Process pr = new Process();
            // Path and file name are joined with a single backslash, so path must not end in one.
            pr.StartInfo.FileName = path + "\\" + cncSoftwareName;
            pr.StartInfo.Arguments = "--adjustfortaskbar";
            pr.Start();
            return pr;
        }

        /// <summary>
        /// Manipulating a bit, either setting it to 1 or 0.
        /// </summary>
        internal static int ModifyBit(int num, int bitNum, bool userChoice)
        {
            // Example: num = 5 (binary 101), bitNum = 1, true gives 7, while bitNum = 0, false
            // gives 4. Setting a bit that is already set returns num unchanged.
            if (userChoice)
            {
                if (!IsBitSet(num, bitNum))//Sets the bit as 1
                {
                    num |= (1 << bitNum);
                }
            }
            else
            {
                if (IsBitSet(num, bitNum))//Sets the bit as 0
                {
                    num &= ~(1 << bitNum);
                }
            }

            return num;
        }

        /// <summary>
        /// This is used to change the bit of the parameter to 1 or 0, true for 1 and false for 0.
        /// </summary>
        /// <param name="userChoice">True for 1, false for 0</param>
        /// <param name="parmNum">The parameter position number in CNC12</param>
        /// <param name="bitNum">The bit number you want to change</param>
        internal static double ModifyBitOfParameter(bool userChoice, int parmNum, int bitNum)
        {
            //Gets the value of the given parameter and stores it in a variable
            MainWindow.skin.parameter.GetMachineParameterValue(parmNum, out double paramValue);

            //Convert the variable to an int for bit checking and manipulating
            int num = (int)paramValue;

            if (userChoice)
            {
                if (!IsBitSet(num, bitNum))//Sets the bit as 1
                {
                    num |= (1 << bitNum);
                }
            }
            else
            {
                if (IsBitSet(num, bitNum))//Sets the bit as 0
                {
                    num &= ~(1 << bitNum);
                }
            }

            return num;
        }

        /// <summary>
        /// Restarts Wizard.
        /// </summary>
        internal static void RestartWizard()
        {
            // Restart launches a new instance first, and Shutdown then closes this WPF
            // application. Keep this order so a new instance is started before the current one
            // exits.
            System.Windows.Forms.Application.Restart();
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Sets the machine parameter value.
        /// </summary>
        /// <param name="parameter">Machine parameter position number in CNC 12.</param>
        /// <param name="value">New value of parameter from user.</param>
        internal static void SetParameterValue(int parameter, double value)
        {
            ReturnCode returnCode = MainWindow.skin.parameter.SetMachineParameter(parameter, value);

            // While a program is running the write is refused. This is recorded as a soft failure
            // through SavingFailed instead of being thrown, so a batch of writes can carry on and
            // the failure can be reported once.
            switch (returnCode)
            {
                case ReturnCode.ProgramRunning:
                    MainWindow.mainWindow.SavingFailed = true;
                    break;
                case ReturnCode.Success:
                    break;
                default:
                    throw new WizardException(Messages.SettingParamFailed);
            }
        }

        /// <summary>
        /// Sets the machine parameter value.
        /// </summary>
        /// <param name="parameter">Machine parameter position number in CNC 12.</param>
        /// <param name="value">New value of parameter from user.</param>
        internal static void SetParameterValue(CNC12Parameters parameter, double value)
        {
            SetParameterValue((int)parameter, value);
        }

        /// <summary>
        /// Sets the machine parameter value.
        /// </summary>
        /// <param name="parameter">Machine parameter position number in CNC 12.</param>
        /// <param name="value">New value of parameter from user.</param>
        internal static void SetParameterValue(CNC12LatheParameters parameter, double value)
        {
            SetParameterValue((int)parameter, value);
        }

        /// <summary>
        /// Sets the machine parameter value.
        /// </summary>
        /// <param name="parameter">Machine parameter position number in CNC 12.</param>
        /// <param name="value">New value of parameter from user.</param>
        internal static void SetParameterValue(CNC12MillParameters parameter, double value)
        {
            SetParameterValue((int)parameter, value);
        }

        /// <summary>
        /// Expands a grid column to original size.
        /// </summary>
        internal static void UnCollapseGridColumn(Grid grid, UIElement objectInColumn, GridLength gridLength)
        {
            grid.ColumnDefinitions[Grid.GetColumn(objectInColumn)].Width = gridLength;
        }

        /// <summary>
        /// Expands a grid row to original size.
        /// </summary>
        internal static void UnCollapseGridRow(Grid grid, UIElement objectInRow, GridLength gridLength)
        {
            grid.RowDefinitions[Grid.GetRow(objectInRow)].Height = gridLength;
        }

        /// <summary>
        /// Retrieves an axis' label.
        /// </summary>
        internal static char GetAxisLabel(Axes axis)
        {
            MainWindow.skin.axis.GetLabel(axis, out char axisLabel);
            return axisLabel;
        }

        /// <summary>
        /// Given an axes label, find the matching axes number in CNC 12
        /// Example, label X returns axis 1
        /// </summary>
        internal static int FindAxiswithLabel(char label)
        {
            // Walks the axes in enum order and returns the first one whose label matches, so
            // duplicate labels resolve to the lowest axis. Returns -1 when no axis matches. The
            // match is case-sensitive.
            foreach (Axes axis in Enum.GetValues(typeof(Axes)))
            {
                MainWindow.skin.axis.GetLabel(axis, out char axisLabel);
                if (axisLabel == label)
                {
                    return Convert.ToInt32(axis);
                }
            }
            return -1;
        }

        /// <summary>
        /// Retrieves the scale input for a given axis.
        /// </summary>
        internal static int GetAxisScaleInput(Axes axis)
        {
            MainWindow.skin.axis.GetScalesInput(axis, out int input);
            return input;
        }

        /// <summary>
        /// Sets the scale input for a given axis.
        /// </summary>
        internal static void SetAxisScaleInput(Axes axis, int value)
        {
            MainWindow.skin.axis.SetScalesInput(axis, value);
        }

        /// <summary>
        /// Retrieves the scale enable setting for a given axis.
        /// </summary>
        internal static bool GetAxisScaleEnable(Axes axis)
        {
            MainWindow.skin.axis.GetScalesEnable(axis, out bool enable);
            return enable;
        }

        /// <summary>
        /// Sets the scale enable setting for a given axis.
        /// </summary>
        internal static void SetAxisScaleEnable(Axes axis, bool value)
        {
            MainWindow.skin.axis.SetScalesEnable(axis, value);
        }

        /// <summary>
        /// Retrieves the scale counts for a given axis.
        /// </summary>
        internal static double GetAxisScaleCounts(Axes axis)
        {
            MainWindow.skin.axis.GetScalesCounts(axis, out double counts);
            return counts;
        }

        /// <summary>
        /// Retrieves the scale velocity for a given axis.
        /// </summary>
        internal static double GetAxisScaleVelocity(Axes axis)
        {
            MainWindow.skin.axis.GetScalesVelocity(axis, out double velocity);
            return velocity;
        }

        /// <summary>
        /// Retrieves the scale dead band for a given axis.
        /// </summary>
        internal static int GetAxisScaleDeadBand(Axes axis)
        {
            MainWindow.skin.axis.GetScalesDeadband(axis, out int count);
            return count;
        }

        /// <summary>
        /// Sets the scale counts for a given axis.
        /// </summary>
        internal static void SetAxisScaleCounts(Axes axis, double value)
        {
            MainWindow.skin.axis.SetScalesCounts(axis, value);
        }

        /// <summary>
        /// Sets the scale velocity for a given axis.
        /// </summary>
        internal static void SetAxisScaleVelocity(Axes axis, double value)
        {
            MainWindow.skin.axis.SetScalesVelocity(axis, value);
        }

        /// <summary>
        /// Sets the scale dead band for a given axis.
        /// </summary>
        internal static void SetAxisScaleDeadBand(Axes axis, int value)
        {
            MainWindow.skin.axis.SetScalesDeadband(axis, value);
        }

        /// <summary>
        /// Holds the wizard away from executing any more code until the software has been closed.
        /// </summary>
        internal static void WaitForSoftwareToClose(string softwareName)
        {
            // GetProcessesByName expects a name without an extension. For example, "cncm.exe"
            // becomes "cncm". Only the text before the first dot is kept.
            if (softwareName.Contains('.'))
            {
                softwareName = softwareName.Split(new char[]{'.'})[0];
            }

            // Blocks the calling thread, polling every 100 ms with no timeout. On the UI thread
            // this freezes the wizard until the process exits.
            while (Process.GetProcessesByName(softwareName).Length != 0)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Checks if user has the pro license (or any higher version).
        /// </summary>
        internal static bool HasProLicense()
        {
            // A positive result is cached on the main window, so later calls skip the controller
            // query. A negative result is never cached and is queried again each time.
            if (MainWindow.mainWindow.HasProLicense)
            {
                return true;
            }

            MainWindow.skin.system.GetUnlockVersion(out UnlockVersions unlockVersions);
            switch (unlockVersions)
            {
                case UnlockVersions.Pro:
                case UnlockVersions.Router:
                case UnlockVersions.Expanded:
                case UnlockVersions.VM65:
                case UnlockVersions.PA_Standard:
                case UnlockVersions.PA_Pro:
                case UnlockVersions.SD_PA_Standard:
                case UnlockVersions.SD_PA_Pro:
                    MainWindow.mainWindow.HasProLicense = true;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the specified axis is a rotary axis.
        /// </summary>
        internal static bool IsAxisRotary(Axes axis)
        {
            CNC12Parameters axisProperty;
            // Axis 1 and axis 5 use base-parameter names and the other axes use per-axis names.
            // Any axis outside 1 to 8 counts as not rotary.
            switch (axis)
            {
                case Axes.AXIS_1:
                    axisProperty = CNC12Parameters.AXIS_PROPERTY_BASE_PARM;
                    break;
                case Axes.AXIS_2:
                    axisProperty = CNC12Parameters.AXIS_PROPERTY_AXIS_2;
                    break;
                case Axes.AXIS_3:
                    axisProperty = CNC12Parameters.AXIS_PROPERTY_AXIS_3;
                    break;
                case Axes.AXIS_4:
                    axisProperty = CNC12Parameters.AXIS_PROPERTY_AXIS_4;
                    break;
                case Axes.AXIS_5:
                    axisProperty = CNC12Parameters.AXIS_PROPERTY_BASE_PARM2;
                    break;
                case Axes.AXIS_6:
                    axisProperty = CNC12Parameters.AXIS_PROPERTY_AXIS_6;
                    break;
                case Axes.AXIS_7:
                    axisProperty = CNC12Parameters.AXIS_PROPERTY_AXIS_7;
                    break;
                case Axes.AXIS_8:
                    axisProperty = CNC12Parameters.AXIS_PROPERTY_AXIS_8;
                    break;
                default:
                    return false;
            }
            // Bit 0 of the axis property parameter marks the axis as rotary. For example, a value
            // of 3 is rotary and a value of 2 is not.
            return (((int)GeneralUtils.GetParameterValue(axisProperty) & 1) == 1);
        }

        /// <summary>
        /// Retrieves the units of measure on the DRO.
        /// </summary>
        internal static Unit GetDROUnits()
        {
            MainWindow.skin.state.GetUnitsOfMeasureDro(out UnitsOfMeasure unitOfMeasure);
            // Any unit other than Inches is reported as Metric.
            return unitOfMeasure == UnitsOfMeasure.Inches ? Unit.Imperial : Unit.Metric;
        }

        /// <summary>
        /// Sets the units of measure on the DRO.
        /// </summary>
        internal static void SetDROUnits(Unit unit)
        {
            if (unit == Unit.Imperial)
            {
                MainWindow.skin.state.SetDroImperialUnits();
            }
            else
            {
                MainWindow.skin.state.SetDroMetricUnits();
            }
        }
    }
}
