using System.Xml.Serialization;

namespace Wizard.Plc.Base
{
    /// <summary>
    /// A PLC function from the shipped function list. Name is the key the code and the machine's
    /// PLC configuration use; DisplayName is what the pages show and sort by.
    /// </summary>
    public abstract class Function
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string DisplayName { get; set; }
    }
}
