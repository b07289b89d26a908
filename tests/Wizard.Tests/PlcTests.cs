/*
 * Exercises the PLC configuration: reading input assignments against the shipped function list,
 * saving and rereading, unselecting, spotting conflicts and changes, moving to the list's date,
 * and comparing dates. Each test writes its own file under a random temp name, which Dispose
 * deletes, so no shared working directory is needed.
 */
using System;
using System.IO;
using System.Linq;
using Wizard.DriveType;
using Wizard.Plc;
using Wizard.Plc.Base;
using Xunit;
using ConfigurationManager = Wizard.Plc.Configuration.Manager;

namespace Wizard.Tests
{
    public class PlcTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID file name.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public void Dispose()
        {
            // File.Delete does not throw on a missing file, so tests that never write the file
            // still clean up without error.
            File.Delete(path);
        }

        /// <summary>
        /// Writes a configuration file with the given input lines and reads it.
        /// </summary>
        private ConfigurationManager Read(string inputs)
        {
            // The date, the drive name and the probe tool memory bit are read from root
            // attributes, and the input lines go inside the root.
            File.WriteAllText(path, "<PlcConfiguration Date=\"2-11-2020\" Drive=\"Old\" ProbeToolMemBit=\"12\">" + inputs + "</PlcConfiguration>");
            // The constructor does not read the file; Load has to be called before the data is
            // there.
            var configuration = new ConfigurationManager(FunctionList.ShippedPath, path);
            configuration.Load();
            return configuration;
        }

        private const string TwoInputs =
            "<Input Number=\"1\" Function=\"EStopOk\" State=\"NormallyClosed\" />" +
            "<Input Number=\"5\" Function=\"HomeAll\" State=\"NormallyOpen\" />";

        [Fact]
        public void ShippedListHoldsTheFunctionsTheCodeNames()
        {
            var functions = FunctionList.Load(FunctionList.ShippedPath).Functions;
            var homeAll = (Plc.Function.Boundary)functions.Single(f => f.Name == "HomeAll");
            Assert.IsType<Plc.Function.Home>(homeAll);
            // HomeAll is a Home boundary function whose Axis is 0.
            Assert.Equal(0, homeAll.Axis);
            Assert.IsType<Plc.Function.Input>(functions.Single(f => f.DisplayName == "RPM_Sensor"));
            for (var axis = 1; axis <= Constants.NumAxes; axis++)
            {
                // Once SlavedHomeInput is left out, each axis from 1 to NumAxes has exactly four
                // boundary functions.
                Assert.Equal(4, functions.OfType<Plc.Function.Boundary>().Count(f => f.Axis == axis && f.Name != "SlavedHomeInput"));
            }
        }

        [Fact]
        public void SaveWritesWhatLoadReadsBack()
        {
            var configuration = Read(TwoInputs);
            // Only input 1 changes; input 5 was already NormallyOpen, so after rereading every
            // input must be NormallyOpen.
            configuration.Inputs.Single(x => x.IONumber == 1).State = InputType.NormallyOpen;
            configuration.DriveSelection = new Drive { Name = "New" };
            configuration.Save();

            var reread = new ConfigurationManager(FunctionList.ShippedPath, path);
            reread.Load();
            // Save has to keep the date and the probe bit from the file and write the name of the
            // newly chosen drive.
            Assert.Equal(Date.Parse("2-11-2020"), reread.date_old);
            Assert.Equal("New", reread.SavedDriveName);
            Assert.Equal(12, reread.ProbeToolMemBit);
            Assert.Equal(5, reread.Definitions.FindIONumber("HomeAll"));
            Assert.All(reread.Inputs, input => Assert.Equal(InputType.NormallyOpen, input.State));
        }

        [Fact]
        public void UnselectRemovesTheFunctionFromSelectedAndInputs()
        {
            var configuration = Read(TwoInputs);
            var definitions = configuration.Definitions;
            Assert.True(definitions.IsSelected("EStopOk"));
            // A function with no input assigned reports IO number 0.
            Assert.Equal(0, definitions.FindIONumber("ProbeTripped"));

            definitions.Unselect("EStopOk");

            Assert.False(definitions.IsSelected("EStopOk"));
            Assert.Equal(new[] { "HomeAll" }, definitions.Selected.Select(x => x.Function.Name));
            // Selected and Inputs hold the same object, so removing a function from one leaves the
            // two lists in step.
            Assert.Same(definitions.Selected.Single(), configuration.Inputs.Single());
            Assert.True(configuration.HasChanged());
        }

        [Fact]
        public void TwoFunctionsOnOneInputAreAnError()
        {
            Assert.False(Read(TwoInputs).Definitions.HasErrors);
            // Input 5 already carries HomeAll, so putting ProbeTripped on it as well sets
            // HasErrors.
            Assert.True(Read(TwoInputs + "<Input Number=\"5\" Function=\"ProbeTripped\" State=\"NormallyOpen\" />").Definitions.HasErrors);
        }

        [Fact]
        public void StateChangeIsAChange()
        {
            var configuration = Read(TwoInputs);
            Assert.False(configuration.HasChanged());
            // Sorting only reorders the list, so it must not count as a change.
            configuration.Definitions.All.Sort();
            Assert.False(configuration.HasChanged());
            // The file has input 5 as NormallyOpen; a drive that sets it to NormallyClosed counts
            // as a change.
            configuration.LoadDriveData(new Drive { Inputs = { new DriveInput { IONumber = 5, State = InputType.NormallyClosed } } });
            Assert.True(configuration.HasChanged());
        }

        [Fact]
        public void UpdateMovesToTheListDateAndKeepsAssignments()
        {
            var configuration = Read(TwoInputs);
            // The file's date is earlier than the shipped list's date, so an update is due.
            Assert.True(configuration.date_old < configuration.date_new);

            Assert.True(configuration.DoUpdate(null));

            Assert.Equal(configuration.date_new, configuration.date_old);
            // After the update, input 1 is still assigned to EStopOk.
            Assert.Equal(1, configuration.Definitions.FindIONumber("EStopOk"));
            Assert.True(configuration.HasChanged());
        }

        [Fact]
        public void MissingFileIsNotRead()
        {
            // No file is written here, so Load has nothing to read and must throw.
            Assert.ThrowsAny<Exception>(() => new ConfigurationManager(FunctionList.ShippedPath, path).Load());
        }

        [Fact]
        public void DatesCompareByDay()
        {
            // Dates are month-day-year: 2-11-2020 comes before 10-01-2020, although "2" sorts
            // after "1" when compared as text.
            Assert.True(Date.Parse("2-11-2020") < Date.Parse("10-01-2020"));
            Assert.True(Date.Parse("1-01-2021") > Date.Parse("12-31-2020"));
            // A default Date is equal to the first day of year 1.
            Assert.True(default(Date) == Date.Parse("1-01-0001"));
            Assert.True(Date.Parse("2-11-2020") != Date.Parse("2-12-2020"));
        }

        [Fact]
        public void SortOrdersByDisplayName()
        {
            // Load is never called, so the list holds only the shipped functions.
            var all = new ConfigurationManager(FunctionList.ShippedPath, path).Definitions.All;
            all.Sort();
            var names = all.Select(x => x.Function.DisplayName).ToList();
            // The display names after Sort must already be in ordinal order.
            Assert.Equal(names.OrderBy(x => x, StringComparer.Ordinal), names);
        }
    }
}
