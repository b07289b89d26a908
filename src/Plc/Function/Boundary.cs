using System.Xml.Serialization;
using Wizard.Plc.Base;

namespace Wizard.Plc.Function
{
    /// <summary>
    /// A home or limit switch input of an axis. Data.UpdateHomeLimitTable places its input in the
    /// axis' row of the home/limit table. The "All" functions serve every axis and carry Axis 0.
    /// </summary>
    public abstract class Boundary : Base.Function
    {
        /// <summary>
        /// One-based axis number.
        /// </summary>
        [XmlAttribute]
        public int Axis { get; set; }

        [XmlAttribute]
        public Direction Direction { get; set; }
    }

    /// <summary>
    /// A home switch; its table column follows the axis' homing direction.
    /// </summary>
    public class Home : Boundary
    {
    }

    /// <summary>
    /// A limit switch for one direction.
    /// </summary>
    public class Limit : Boundary
    {
    }

    /// <summary>
    /// One switch used both as home and as limit.
    /// </summary>
    public class HomeLimit : Boundary
    {
    }
}
