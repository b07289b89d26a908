using System;
using System.IO;

namespace Wizard.Tests
{
    /// <summary>
    /// Runs each test in its own temp folder as the working directory, where the program keeps
    /// its files about the machine. Test classes deriving from it carry the collection
    /// "WorkingDirectory", so they never run at the same time.
    /// </summary>
    public abstract class TempWorkingDirectory : IDisposable
    {
        private readonly string oldDirectory = Directory.GetCurrentDirectory();
        private readonly string directory = Directory.CreateTempSubdirectory().FullName;

        protected TempWorkingDirectory()
        {
            Directory.SetCurrentDirectory(directory);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDirectory);
            Directory.Delete(directory, true);
        }
    }
}
