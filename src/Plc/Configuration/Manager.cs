using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Wizard.DriveType;

namespace Wizard.Plc.Configuration
{
    /// <summary>
    /// The machine's PLC configuration file: its date, the saved drive name, the probe/tool memory
    /// bit and, per input number, the assigned function and its normally open or closed state.
    /// Assignments are kept on the definitions of the shipped function list, so Inputs and
    /// Definitions.Selected hand out the same objects and a State set through either is saved.
    /// </summary>
    public class Manager
    {
        private readonly string path;

        /// <summary>
        /// The file as last read, to tell whether anything must be written back.
        /// </summary>
        private string loaded;

        /// <summary>
        /// Builds the definitions from the function list with no input assigned. Load reads the
        /// configuration file itself.
        /// </summary>
        public Manager(string functionListPath, string path)
        {
            this.path = path;
            var functions = FunctionList.Load(functionListPath);
            date_new = functions.Date;
            Definitions = new DefinitionList(functions.Functions);
            loaded = ToXml().ToString();
        }

        public DefinitionList Definitions { get; }

        public IEnumerable<Definition> Inputs => Definitions.Selected;

        public int ProbeToolMemBit { get; private set; }

        /// <summary>
        /// The drive chosen on the drive type page; null until one is chosen.
        /// </summary>
        public Drive DriveSelection { get; set; }

        public string SavedDriveName { get; private set; }

        /// <summary>
        /// The configuration's date.
        /// </summary>
        public Base.Date date_old { get; private set; }

        /// <summary>
        /// The date of the shipped function list.
        /// </summary>
        public Base.Date date_new { get; }

        /// <summary>
        /// Throws when the file is missing or unreadable, for example when it names a function
        /// the list does not have.
        /// </summary>
        public void Load()
        {
            var root = XElement.Load(path);
            date_old = Base.Date.Parse((string)root.Attribute("Date"));
            SavedDriveName = (string)root.Attribute("Drive");
            ProbeToolMemBit = (int)root.Attribute("ProbeToolMemBit");
            foreach (var input in root.Elements("Input"))
            {
                var definition = Definitions.Find((string)input.Attribute("Function"));
                definition.IONumber = (int)input.Attribute("Number");
                definition.State = (InputType)Enum.Parse(typeof(InputType), (string)input.Attribute("State"));
            }
            loaded = ToXml().ToString();
        }

        public void Save()
        {
            ToXml().Save(path);
        }

        /// <summary>
        /// A drive may need some inputs normally closed; only assigned inputs take its states.
        /// </summary>
        public void LoadDriveData(Drive drive)
        {
            foreach (var driveInput in drive.Inputs)
            {
                foreach (var input in Inputs.Where(input => input.IONumber == driveInput.IONumber))
                {
                    input.State = driveInput.State;
                }
            }
        }

        public bool HasChanged()
        {
            return ToXml().ToString() != loaded;
        }

        /// <summary>
        /// Moves the configuration to the shipped PLC program's date. The assignments stay as
        /// they are; the file is written on the next save, while the control software restarts.
        /// </summary>
        public bool DoUpdate(Data data)
        {
            date_old = date_new;
            return true;
        }

        private XElement ToXml()
        {
            return new XElement("PlcConfiguration",
                new XAttribute("Date", date_old),
                new XAttribute("Drive", DriveSelection?.Name ?? SavedDriveName ?? ""),
                new XAttribute("ProbeToolMemBit", ProbeToolMemBit),
                Inputs.OrderBy(input => input.IONumber).ThenBy(input => input.Function.Name).Select(input =>
                    new XElement("Input",
                        new XAttribute("Number", input.IONumber),
                        new XAttribute("Function", input.Function.Name),
                        new XAttribute("State", input.State))));
        }
    }
}
