using System;
using Wizard.DriveType;
using Wizard.Plc.Base;
using Wizard.Utility;

namespace Wizard
{
    /// <summary>
    /// One machine axis. The per-axis settings live in the axis property parameter: bit 0 marks a
    /// rotary axis, bits 1 and 2 a rotary axis parallel to X or Y, bit 3 a rotary DRO that shows
    /// a plain position instead of the shortest distance, and bit 9 hides the axis from the DRO.
    /// The drive settings are shared by all axes and are static.
    /// </summary>
    public class Axis
    {
        private const int RotaryBit = 0;
        private const int ParallelToXBit = 1;
        private const int ParallelToYBit = 2;
        private const int RotaryDRODisplayBit = 3;

        public int AxisNumber { get; set; }

        /// <summary>
        /// The control's label for the axis, upper case; 'N' means no axis.
        /// </summary>
        public char Label { get; set; } = 'N';

        /// <summary>
        /// Filled from the homing program by Homing.Manager.
        /// </summary>
        public Direction HomingDirection { get; set; }

        public double AxisParamValue { get; set; }
        public AxisMotionType LinearOrRotary { get; set; }
        public bool ParallelToX { get; set; }
        public bool ParallelToY { get; set; }
        public RotaryDRODisplayType RotaryDRODisplay { get; set; }

        public static double DriveFaultDelay { get; set; }
        public static double StepFrequency { get; set; }
        public static bool LowResolutionMode { get; set; }

        /// <summary>
        /// Signal inversion of all axes, bit 0 = axis 1.
        /// </summary>
        public static int AxisInversion { get; set; }

        public void Load(CentroidAPI.CNCPipe.Axes axes, CNC12Parameters parameter)
        {
            Label = char.ToUpper(GeneralUtils.GetAxisLabel(axes));
            AxisParamValue = GeneralUtils.GetParameterValue(parameter);
            var value = (int)AxisParamValue;
            LinearOrRotary = GeneralUtils.IsBitSet(value, RotaryBit) ? AxisMotionType.Rotary : AxisMotionType.Linear;
            ParallelToX = GeneralUtils.IsBitSet(value, ParallelToXBit);
            ParallelToY = GeneralUtils.IsBitSet(value, ParallelToYBit);
            RotaryDRODisplay = GeneralUtils.IsBitSet(value, RotaryDRODisplayBit) ? RotaryDRODisplayType.Standard : RotaryDRODisplayType.Shortest;
        }

        /// <summary>
        /// Writes the axis' bits back into its property parameter; the other bits are kept.
        /// </summary>
        public void Save(CentroidAPI.CNCPipe.Axes axes, CNC12Parameters parameter)
        {
            var value = (int)AxisParamValue;
            value = GeneralUtils.ModifyBit(value, RotaryBit, LinearOrRotary == AxisMotionType.Rotary);
            value = GeneralUtils.ModifyBit(value, ParallelToXBit, ParallelToX);
            value = GeneralUtils.ModifyBit(value, ParallelToYBit, ParallelToY);
            value = GeneralUtils.ModifyBit(value, RotaryDRODisplayBit, RotaryDRODisplay == RotaryDRODisplayType.Standard);
            AxisParamValue = value;
            GeneralUtils.SetParameterValue(parameter, value);
        }

        /// <summary>
        /// Takes the drive's defaults for this axis.
        /// </summary>
        public void LoadDriveData(Drive drive)
        {
            AxisInversion = GeneralUtils.ModifyBit(AxisInversion, AxisNumber - 1, drive.AxisInversion[AxisNumber - 1]);
        }

        public static void LoadAxisInversion()
        {
            AxisInversion = (int)GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_SIGNAL_INVERSION_PARM);
        }

        public static void SaveAxisInversion()
        {
            GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_SIGNAL_INVERSION_PARM, AxisInversion);
        }

        /// <summary>
        /// Low resolution mode belongs with the step frequency, so both are read and written
        /// together.
        /// </summary>
        public static void LoadStepFrequency()
        {
            StepFrequency = GeneralUtils.GetParameterValue(CNC12Parameters.STEP_FREQUENCY_PARM);
            LowResolutionMode = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.LOW_RESOLUTION_MODE_PARM));
        }

        public static void SaveStepFrequency()
        {
            GeneralUtils.SetParameterValue(CNC12Parameters.STEP_FREQUENCY_PARM, StepFrequency);
            GeneralUtils.SetParameterValue(CNC12Parameters.LOW_RESOLUTION_MODE_PARM, Convert.ToDouble(LowResolutionMode));
        }

        public static void LoadDriveFaultDelay()
        {
            DriveFaultDelay = GeneralUtils.GetParameterValue(CNC12Parameters.DRIVE_FAULT_DELAY_PARM);
        }

        public static void SaveDriveFaultDelay()
        {
            GeneralUtils.SetParameterValue(CNC12Parameters.DRIVE_FAULT_DELAY_PARM, DriveFaultDelay);
        }
    }
}
