/*
 * Checks how drive types are stored: a saved custom drive loads beside a shipped default, deleting
 * removes it, and export then import brings back each field the test sets. Each test starts in an
 * empty temp working directory, so the single custom drive found is always the one that test
 * saved.
 */
using System.IO;
using System.Linq;
using Wizard.DriveType;
using Xunit;

namespace Wizard.Tests
{
    /// <summary>
    /// Sharing this collection keeps these tests from running at the same time as other classes
    /// that change the process-wide working directory.
    /// </summary>
    [Collection("WorkingDirectory")]
    public class DriveTypeTests : TempWorkingDirectory
    {
        [Fact]
        public void LoadDrivesFindsShippedDefaultAndSavedCustomDrive()
        {
            Manager.SaveDrive(new Drive {Name = "Mine", IsCustom = true});

            var drives = Manager.LoadDrives().ToList();

            // The default is told apart from the saved drive by IsCustom being false and its
            // Parallel header, and it must appear though the test wrote no file for it.
            Assert.Contains(drives, drive => !drive.IsCustom && drive.HeaderType == Header.Parallel);
            var custom = Assert.Single(drives, drive => drive.IsCustom);
            Assert.Equal("Mine", custom.Name);
            // FileName has to point at a real file, which shows that SaveDrive wrote the drive to
            // disk.
            Assert.True(File.Exists(custom.FileName));
        }

        [Fact]
        public void DeleteDriveRemovesSavedDrive()
        {
            Manager.SaveDrive(new Drive {Name = "Mine", IsCustom = true});

            // The drive passed here is the copy returned by LoadDrives, not the object given to
            // SaveDrive, so deletion has to work from a loaded drive.
            Manager.DeleteDrive(Manager.LoadDrives().Single(drive => drive.IsCustom));

            Assert.DoesNotContain(Manager.LoadDrives(), drive => drive.IsCustom);
        }

        [Fact]
        public void ExportThenImportBringsTheSameValuesBackAsCustomDrive()
        {
            // Each field gets a value other than its default, so the round trip can't pass by
            // reading defaults back.
            var drive = new Drive {Name = "Mine", IsCustom = true, DriveFaultDelay = 2.5, StepRate = 60, HeaderType = Header.MPG};
            drive.AxisInversion[2] = true;
            drive.Inputs.Add(new DriveInput {IONumber = 7, State = InputType.NormallyClosed});
            Manager.SaveDrive(drive);
            var exportFolder = Directory.CreateDirectory("export").FullName;

            Manager.ExportDrive(drive, exportFolder);
            // Deleting before the import means the custom drive found afterwards can only have
            // come from the exported file.
            Manager.DeleteDrive(drive);
            // The export is expected to be named after the drive, as Mine.xml, in the chosen
            // folder.
            Manager.ImportNewDrive(Path.Combine(exportFolder, "Mine.xml"));

            var imported = Manager.LoadDrives().Single(d => d.IsCustom);
            Assert.Equal("Mine", imported.Name);
            Assert.Equal(2.5, imported.DriveFaultDelay);
            Assert.Equal(60, imported.StepRate);
            Assert.Equal(Header.MPG, imported.HeaderType);
            // Only index 2 was set, so the other five entries must come back false and the array
            // must keep its length of six.
            Assert.Equal(new[] {false, false, true, false, false, false}, imported.AxisInversion);
            var input = Assert.Single(imported.Inputs);
            Assert.Equal(7, input.IONumber);
            Assert.Equal(InputType.NormallyClosed, input.State);
        }
    }
}
