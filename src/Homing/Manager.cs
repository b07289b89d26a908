using System.IO;
using System.Linq;
using Wizard.Plc.Base;

namespace Wizard.Homing
{
    /// <summary>
    /// Reads and writes the machine's homing program, one line per labelled axis: M91 homes that
    /// axis in the minus direction, M92 in the plus direction, e.g. "M92 Z".
    /// </summary>
    public class Manager
    {
        private const string HomeMinus = "M91";
        private const string HomePlus = "M92";
        private readonly Data data;

        public Manager(Data data)
        {
            this.data = data;
        }

        /// <summary>
        /// Each machine kind has its own homing program in the control software's folder.
        /// </summary>
        private static string FileName =>
            MainWindow.mainWindow.IsLathe ? "LatheHome.txt" :
            MainWindow.mainWindow.IsRouter ? "RouterHome.txt" :
            MainWindow.mainWindow.IsPlasma ? "PlasmaHome.txt" : "MillHome.txt";

        /// <summary>
        /// Only M91/M92 lines set a direction, so other lines of a custom program are ignored. With
        /// no program the axes keep their directions.
        /// </summary>
        public void LoadConfiguration()
        {
            if (!File.Exists(FileName))
                return;

            foreach (var line in File.ReadAllLines(FileName))
            {
                var words = line.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2 || (words[0] != HomeMinus && words[0] != HomePlus))
                    continue;

                var axis = data.Axes.Find(a => a.Label != 'N' && a.Label.ToString() == words[1]);
                if (axis != null)
                    axis.HomingDirection = words[0] == HomePlus ? Direction.Positive : Direction.Negative;
            }
        }

        /// <summary>
        /// A custom homing program belongs to the user and is left alone.
        /// </summary>
        public void SaveConfiguration(HomeFileType type)
        {
            if (type == HomeFileType.Custom)
                return;

            File.WriteAllLines(FileName, data.Axes.Where(a => a.Label != 'N')
                .Select(a => (a.HomingDirection == Direction.Positive ? HomePlus : HomeMinus) + " " + a.Label));
        }
    }
}
