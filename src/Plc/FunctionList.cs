using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Wizard.Plc.Function;

namespace Wizard.Plc
{
    /// <summary>
    /// The shipped list of PLC functions and the date of the PLC program it belongs to. It lives in
    /// the program's own folder; the developer function editor writes it back there.
    /// </summary>
    [XmlRoot("PlcFunctions")]
    public class FunctionList
    {
        public static readonly string ShippedPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plc", "PlcFunctions.xml");

        /// <summary>
        /// The date as written in the file ("M-dd-yyyy"), so the editor can change it as text.
        /// </summary>
        [XmlAttribute("Date")]
        public string DateText { get; set; }

        public Base.Date Date => Base.Date.Parse(DateText);

        [XmlElement("Input", typeof(Input))]
        [XmlElement("Home", typeof(Home))]
        [XmlElement("Limit", typeof(Limit))]
        [XmlElement("HomeLimit", typeof(HomeLimit))]
        public List<Base.Function> Functions { get; set; } = new List<Base.Function>();

        public static FunctionList Load(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (FunctionList)new XmlSerializer(typeof(FunctionList)).Deserialize(stream);
            }
        }

        public void Save(string path)
        {
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(FunctionList)).Serialize(stream, this);
            }
        }
    }
}
