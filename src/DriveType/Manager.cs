using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Wizard.DriveType
{
    /// <summary>
    /// Reads and writes the drive files. Default drives ship in the program's folder; custom
    /// drives are the user's and live in the working directory, the control software's folder.
    /// IsCustom and FileName are not stored in the file but set from where it was found.
    /// </summary>
    public static class Manager
    {
        private const string CustomFolder = "Drives";

        private static readonly string DefaultFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DriveType", "Drives");

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Drive));

        /// <summary>
        /// Default drives come first, so DriveTypeData's fallback to the first drive picks a
        /// shipped one.
        /// </summary>
        public static IEnumerable<Drive> LoadDrives()
        {
            return ReadFolder(DefaultFolder, false).Concat(ReadFolder(CustomFolder, true));
        }

        /// <summary>
        /// A drive that already has a file is written back to it (a default drive only in
        /// developer mode); a new one gets a file named after it in its folder.
        /// </summary>
        public static void SaveDrive(Drive drive)
        {
            var folder = drive.IsCustom ? CustomFolder : DefaultFolder;
            Directory.CreateDirectory(folder);
            drive.FileName = drive.FileName ?? Path.Combine(folder, drive.Name + ".xml");
            using (var stream = File.Create(drive.FileName))
            {
                Serializer.Serialize(stream, drive);
            }
        }

        public static void DeleteDrive(Drive drive)
        {
            File.Delete(drive.FileName);
        }

        public static void ExportDrive(Drive drive, string folder)
        {
            File.Copy(drive.FileName, Path.Combine(folder, Path.GetFileName(drive.FileName)), true);
        }

        public static void ImportNewDrive(string xmlPath)
        {
            Directory.CreateDirectory(CustomFolder);
            File.Copy(xmlPath, Path.Combine(CustomFolder, Path.GetFileName(xmlPath)), true);
        }

        /// <summary>
        /// A drive holding the current configuration's drive values. Name, IsCustom and FileName
        /// are left for the caller.
        /// </summary>
        public static Drive CreateNewFrom(Data data)
        {
            return new Drive
            {
                DriveFaultDelay = Axis.DriveFaultDelay,
                StepRate = Axis.StepFrequency,
                HeaderType = data.DB25Signal.HeaderSelection,
                // Bit i of the inversion value is axis i + 1.
                AxisInversion = Enumerable.Range(0, Constants.NumAxes).Select(i => (Axis.AxisInversion & (1 << i)) != 0).ToArray(),
                Inputs = data.Plc.Configuration.Inputs.Select(input => new DriveInput {IONumber = input.IONumber, State = input.State}).ToList()
            };
        }

        private static List<Drive> ReadFolder(string folder, bool isCustom)
        {
            var drives = new List<Drive>();
            if (!Directory.Exists(folder))
            {
                return drives;
            }

            foreach (var file in Directory.GetFiles(folder, "*.xml"))
            {
                using (var stream = File.OpenRead(file))
                {
                    var drive = (Drive) Serializer.Deserialize(stream);
                    drive.IsCustom = isCustom;
                    drive.FileName = file;
                    drives.Add(drive);
                }
            }

            return drives;
        }
    }
}
