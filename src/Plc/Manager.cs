using System;
using Wizard.Resources.Strings;

namespace Wizard.Plc
{
    /// <summary>
    /// The machine's PLC: the shipped functions with the inputs the machine's PLC configuration
    /// assigns to them. Servo machines run their own PLC, so their configuration is not read and
    /// no input is assigned; the save still finds the definitions it looks up.
    /// </summary>
    public class Manager
    {
        /// <summary>
        /// In the control software's folder, the working directory.
        /// </summary>
        private const string ConfigurationFile = "PlcConfiguration.xml";

        public Manager()
        {
            Configuration = new Configuration.Manager(FunctionList.ShippedPath, ConfigurationFile);
            Definitions = Configuration.Definitions;
            if (MainWindow.mainWindow.IsServo)
            {
                return;
            }

            try
            {
                Configuration.Load();
                // A configuration older than the shipped PLC program is offered an update once the
                // window has loaded.
                if (Configuration.date_old < Configuration.date_new)
                {
                    MainWindow.mainWindow.UpdateNeeded = true;
                }
            }
            catch (Exception)
            {
                // The program goes on with no input assigned, rather than with what was read of
                // the file before it failed.
                MainWindow.mainWindow.AddMessageToStartupErrorQueue(Messages.PlcConfigNotRead);
                Configuration = new Configuration.Manager(FunctionList.ShippedPath, ConfigurationFile);
                Definitions = Configuration.Definitions;
            }
        }

        public DefinitionList Definitions { get; }

        public Configuration.Manager Configuration { get; }

        public bool HasErrors => Definitions.HasErrors;

        /// <summary>
        /// Writes the configuration file; MainWindow calls it while the control software exits, so
        /// the control reads the new file when it starts again.
        /// </summary>
        public void Save()
        {
            Configuration.Save();
        }
    }
}
