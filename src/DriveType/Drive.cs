using System.Collections.Generic;
using System.Xml.Serialization;

namespace Wizard.DriveType
{
    /// <summary>
    /// A drive preset: the configuration values a motor drive needs. Each drive is stored as one
    /// XML file.
    /// </summary>
    public class Drive
    {
        public string Name { get; set; }

        /// <summary>
        /// Custom drives are the user's own and live in the working directory; default drives ship
        /// with the program.
        /// </summary>
        [XmlIgnore]
        public bool IsCustom { get; set; }

        [XmlIgnore]
        public string FileName { get; set; }

        public double DriveFaultDelay { get; set; }
        public double StepRate { get; set; }
        public Header HeaderType { get; set; }

        /// <summary>
        /// Signal inversion per axis, index 0 = axis 1.
        /// </summary>
        public bool[] AxisInversion { get; set; } = new bool[Constants.NumAxes];

        /// <summary>
        /// Normally open or closed state per PLC input number.
        /// </summary>
        public List<DriveInput> Inputs { get; set; } = new List<DriveInput>();
    }

    /// <summary>
    /// One PLC input state a drive needs.
    /// </summary>
    public class DriveInput
    {
        public int IONumber { get; set; }
        public InputType State { get; set; }
    }
}
