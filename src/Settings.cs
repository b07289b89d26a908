using System.IO;
using System.Xml.Serialization;

namespace Wizard
{
    /// <summary>
    /// The wizard's own choices, which the control software has no parameter for. They are kept
    /// in an XML file in the control software's folder; without that file every choice is off.
    /// </summary>
    public class Settings
    {
        private const string FileName = "WizardSettings.xml";

        public bool CustomPLC { get; set; }
        public bool CustomVCP { get; set; }
        public bool ForcePlcWrite { get; set; }
        public bool CustomToolChangeMacro { get; set; }
        public bool Password { get; set; }
        public JogPanelorVCP VCPorJogPanel { get; set; }

        /// <summary>
        /// Fills this instance in place, because the window keeps the one it created.
        /// </summary>
        public void Load()
        {
            if (!File.Exists(FileName))
                return;

            Settings saved;
            using (var stream = File.OpenRead(FileName))
                saved = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);

            CustomPLC = saved.CustomPLC;
            CustomVCP = saved.CustomVCP;
            ForcePlcWrite = saved.ForcePlcWrite;
            CustomToolChangeMacro = saved.CustomToolChangeMacro;
            Password = saved.Password;
            VCPorJogPanel = saved.VCPorJogPanel;
        }

        public void Save()
        {
            using (var stream = File.Create(FileName))
                new XmlSerializer(typeof(Settings)).Serialize(stream, this);
        }

        /// <summary>
        /// Puts the window over the control software, at its position and size.
        /// </summary>
        public void Apply(MainWindow window)
        {
            window.MatchSizeToCNCSoftware();
        }
    }
}
