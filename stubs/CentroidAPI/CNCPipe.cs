// Stand-in for the control software's own API library (CentroidAPI). The real library ships only with the
// control software; this one is used so the wizard builds and runs without the control software.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CentroidAPI
{
    /// <summary>
    /// Keeps the control's state in memory. It is read at construction from a plain key=value text file in the
    /// working directory and written back on every change, so what one run saves the next run reads.
    /// </summary>
    public class CNCPipe
    {
        private const string StateFile = "CNCPipeState.txt";
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public enum Axes { AXIS_1 = 0, AXIS_2, AXIS_3, AXIS_4, AXIS_5, AXIS_6, AXIS_7, AXIS_8 }

        public enum ReturnCode { Success, ProgramRunning }

        public Sys system;
        public Parameter parameter;
        public State state;
        public Axis axis;
        public Plc plc;
        public Wcs wcs;

        public bool BurstMode { get; set; }

        public CNCPipe()
        {
            // With no state file, every value reads as 0 or as the calling method's own default.
            // For example, the machine type reads as Acorn. The CentroidAPI class asks the running
            // control software instead.
            if (File.Exists(StateFile))
            {
                foreach (var line in File.ReadAllLines(StateFile).Where(l => l.Contains("=")))
                {
                    var split = line.IndexOf('=');
                    values[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
            system = new Sys(this);
            parameter = new Parameter(this);
            state = new State(this);
            axis = new Axis(this);
            plc = new Plc(this);
            wcs = new Wcs(this);
        }

        /// <summary>
        /// This stub always gives true, because no connection is made. The CentroidAPI class
        /// reports whether its pipe to the control software was set up.
        /// </summary>
        public bool IsConstructed()
        {
            return true;
        }

        /// <summary>
        /// The text stored under key, or the given default when it was never written. The lock is there because
        /// the wizard's connection check reads from another thread while a save writes.
        /// </summary>
        private string Get(string key, string absent = "0")
        {
            lock (values)
            {
                return values.TryGetValue(key, out var text) ? text : absent;
            }
        }

        private double GetNumber(string key)
        {
            return double.Parse(Get(key), CultureInfo.InvariantCulture);
        }

        private T GetEnum<T>(string key, T absent)
        {
            return (T)Enum.Parse(typeof(T), Get(key, absent.ToString()), true);
        }

        /// <summary>
        /// Stores the value and rewrites the whole state file.
        /// </summary>
        private ReturnCode Set(string key, object value)
        {
            lock (values)
            {
                values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                File.WriteAllLines(StateFile, values.Select(v => v.Key + "=" + v.Value));
            }
            // Every call in this stub either returns Success or throws from the file write. The
            // CentroidAPI calls can return failure codes, and the wizard's checks on them never
            // trigger here.
            return ReturnCode.Success;
        }

        /// <summary>
        /// Axes are stored by their one-based number, as the control numbers them.
        /// </summary>
        private static string AxisKey(Axes axis, string name)
        {
            return "axis" + ((int)axis + 1) + "." + name;
        }

        public class Sys
        {
            private readonly CNCPipe pipe;

            internal Sys(CNCPipe pipe)
            {
                this.pipe = pipe;
            }

            public enum MachineTypes { Acorn, AcornSix, Hickory, Servo }

            /// <summary>
            /// Unlicensed is the level the stand-in always reports; the rest are the licensed levels.
            /// </summary>
            public enum UnlockVersions { Unlicensed, Pro, Router, Expanded, VM65, PA_Standard, PA_Pro, SD_PA_Standard, SD_PA_Pro }

            /// <summary>
            /// Set when the wizard asks the control software to close; the stand-in only records it.
            /// </summary>
            internal bool ExitRequested { get; private set; }

            public ReturnCode GetMachineType(out MachineTypes type)
            {
                type = pipe.GetEnum("machinetype", MachineTypes.Acorn);
                return ReturnCode.Success;
            }

            public ReturnCode GetPLCEXP1616NumberofDevices(out int count)
            {
                count = (int)pipe.GetNumber("plcexp1616devices");
                return ReturnCode.Success;
            }

            /// <summary>
            /// Always the unlicensed level: licence checks stay in force, and nothing in the state file changes it.
            /// </summary>
            public ReturnCode GetUnlockVersion(out UnlockVersions version)
            {
                version = UnlockVersions.Unlicensed;
                return ReturnCode.Success;
            }

            public ReturnCode ExitSoftware()
            {
                ExitRequested = true;
                return ReturnCode.Success;
            }
        }

        public class Parameter
        {
            private readonly CNCPipe pipe;

            internal Parameter(CNCPipe pipe)
            {
                this.pipe = pipe;
            }

            public ReturnCode GetMachineParameterValue(int param, out double value)
            {
                value = pipe.GetNumber("parameter" + param);
                return ReturnCode.Success;
            }

            public ReturnCode SetMachineParameter(int param, double value)
            {
                return pipe.Set("parameter" + param, value);
            }
        }

        public class State
        {
            private readonly CNCPipe pipe;

            internal State(CNCPipe pipe)
            {
                this.pipe = pipe;
            }

            public enum UnitsOfMeasure { IMPERIAL, METRIC, Inches = IMPERIAL }

            public enum HomingType { SWITCH, JOG, REFERENCE_MARK_HS }

            public enum Value { UPPER_LIMIT, LOWER_LIMIT }

            public ReturnCode GetScreenPosition(out int left, out int top)
            {
                left = (int)pipe.GetNumber("screen.left");
                top = (int)pipe.GetNumber("screen.top");
                return ReturnCode.Success;
            }

            public ReturnCode GetScreenSize(out int width, out int height)
            {
                width = (int)pipe.GetNumber("screen.width");
                height = (int)pipe.GetNumber("screen.height");
                return ReturnCode.Success;
            }

            public ReturnCode GetAcornBoardRevision(out int revision)
            {
                // Gives 4 unless the state file holds a board revision. The CentroidAPI class
                // reads the revision from the board.
                revision = (int)double.Parse(pipe.Get("boardrevision", "4"), CultureInfo.InvariantCulture);
                return ReturnCode.Success;
            }

            public ReturnCode GetUnitsOfMeasureDefault(out UnitsOfMeasure units)
            {
                units = pipe.GetEnum("units.default", UnitsOfMeasure.IMPERIAL);
                return ReturnCode.Success;
            }

            public ReturnCode GetUnitsOfMeasureDro(out UnitsOfMeasure units)
            {
                units = pipe.GetEnum("units.dro", UnitsOfMeasure.IMPERIAL);
                return ReturnCode.Success;
            }

            public ReturnCode SetDroImperialUnits()
            {
                return pipe.Set("units.dro", UnitsOfMeasure.IMPERIAL);
            }

            public ReturnCode SetDroMetricUnits()
            {
                return pipe.Set("units.dro", UnitsOfMeasure.METRIC);
            }

            public ReturnCode GetMachineHomeAtPowerUp(out HomingType type)
            {
                type = pipe.GetEnum("homeatpowerup", HomingType.SWITCH);
                return ReturnCode.Success;
            }

            public ReturnCode SetMachineHomeAtPowerUp(HomingType type)
            {
                return pipe.Set("homeatpowerup", type);
            }

            public ReturnCode GetHighRangeSpindleSpeed(Value limit, out double speed)
            {
                speed = pipe.GetNumber("spindle.high." + limit);
                return ReturnCode.Success;
            }

            public ReturnCode SetHighRangeSpindleSpeed(Value limit, double speed)
            {
                return pipe.Set("spindle.high." + limit, speed);
            }
        }

        public class Axis
        {
            private readonly CNCPipe pipe;

            internal Axis(CNCPipe pipe)
            {
                this.pipe = pipe;
            }

            public enum Direction { POSITIVE, NEGATIVE }

            public enum Rate { JOG_SLOW, JOG_FAST_MINUS, JOG_FAST_PLUS }

            public ReturnCode SetLimit(Axes axis, Direction direction, double input)
            {
                return pipe.Set(AxisKey(axis, "limit." + direction), input);
            }

            public ReturnCode GetLimit(Axes axis, Direction direction, out double input)
            {
                input = pipe.GetNumber(AxisKey(axis, "limit." + direction));
                return ReturnCode.Success;
            }

            public ReturnCode SetHomeLimit(Axes axis, Direction direction, double input)
            {
                return pipe.Set(AxisKey(axis, "homelimit." + direction), input);
            }

            public ReturnCode GetAxisReversal(Axes axis, out bool reversed)
            {
                reversed = pipe.GetNumber(AxisKey(axis, "reversal")) != 0;
                return ReturnCode.Success;
            }

            public ReturnCode GetRate(Axes axis, Rate rate, out double value)
            {
                value = pipe.GetNumber(AxisKey(axis, "rate." + rate));
                return ReturnCode.Success;
            }

            public ReturnCode SetRate(Axes axis, Rate rate, double value)
            {
                return pipe.Set(AxisKey(axis, "rate." + rate), value);
            }

            /// <summary>
            /// Axes 1-3 are X, Y and Z unless the state file says otherwise; the rest are N (not used).
            /// </summary>
            public ReturnCode GetLabel(Axes axis, out char label)
            {
                label = pipe.Get(AxisKey(axis, "label"), axis <= Axes.AXIS_3 ? "XYZ"[(int)axis].ToString() : "N")[0];
                return ReturnCode.Success;
            }

            public ReturnCode GetScalesInput(Axes axis, out int input)
            {
                input = (int)pipe.GetNumber(AxisKey(axis, "scales.input"));
                return ReturnCode.Success;
            }

            public ReturnCode SetScalesInput(Axes axis, int input)
            {
                return pipe.Set(AxisKey(axis, "scales.input"), input);
            }

            public ReturnCode GetScalesEnable(Axes axis, out bool enable)
            {
                enable = pipe.GetNumber(AxisKey(axis, "scales.enable")) != 0;
                return ReturnCode.Success;
            }

            public ReturnCode SetScalesEnable(Axes axis, bool enable)
            {
                return pipe.Set(AxisKey(axis, "scales.enable"), enable ? 1 : 0);
            }

            public ReturnCode GetScalesCounts(Axes axis, out double counts)
            {
                counts = pipe.GetNumber(AxisKey(axis, "scales.counts"));
                return ReturnCode.Success;
            }

            public ReturnCode SetScalesCounts(Axes axis, double counts)
            {
                return pipe.Set(AxisKey(axis, "scales.counts"), counts);
            }

            public ReturnCode GetScalesVelocity(Axes axis, out double velocity)
            {
                velocity = pipe.GetNumber(AxisKey(axis, "scales.velocity"));
                return ReturnCode.Success;
            }

            public ReturnCode SetScalesVelocity(Axes axis, double velocity)
            {
                return pipe.Set(AxisKey(axis, "scales.velocity"), velocity);
            }

            public ReturnCode GetScalesDeadband(Axes axis, out int deadband)
            {
                deadband = (int)pipe.GetNumber(AxisKey(axis, "scales.deadband"));
                return ReturnCode.Success;
            }

            public ReturnCode SetScalesDeadband(Axes axis, int deadband)
            {
                return pipe.Set(AxisKey(axis, "scales.deadband"), deadband);
            }
        }

        public class Plc
        {
            private readonly CNCPipe pipe;

            internal Plc(CNCPipe pipe)
            {
                this.pipe = pipe;
            }

            public enum InversionState { NORMAL, INVERTED }

            /// <summary>
            /// Sets or clears the input's bit in the inversion bitmaps: 16 inputs per parameter from 911, the same
            /// layout the wizard reads back, so a save and the next load agree.
            /// </summary>
            public ReturnCode SetInputInversionState(int input, InversionState inversion)
            {
                var param = 911 + (input - 1) / 16;
                var bit = 1 << ((input - 1) % 16);
                pipe.parameter.GetMachineParameterValue(param, out double bitmap);
                var value = inversion == InversionState.INVERTED ? (int)bitmap | bit : (int)bitmap & ~bit;
                return pipe.parameter.SetMachineParameter(param, value);
            }
        }

        public class Wcs
        {
            private readonly CNCPipe pipe;

            internal Wcs(CNCPipe pipe)
            {
                this.pipe = pipe;
            }

            public ReturnCode GetWorkpieceReference(int referencePoint, int axis, out double value)
            {
                value = pipe.GetNumber("wcs" + referencePoint + ".axis" + axis);
                return ReturnCode.Success;
            }

            public ReturnCode SetWorkpieceReference(int referencePoint, int axis, double value)
            {
                return pipe.Set("wcs" + referencePoint + ".axis" + axis, value);
            }
        }
    }
}
