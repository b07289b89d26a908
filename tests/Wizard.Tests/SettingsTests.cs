using System;
using System.IO;
using Xunit;

namespace Wizard.Tests
{
    /// <summary>
    /// The settings file lives in the working directory, so each test runs in its own temp folder.
    /// </summary>
    [Collection("WorkingDirectory")]
    public class SettingsTests : IDisposable
    {
        private readonly string oldDirectory = Directory.GetCurrentDirectory();
        private readonly string directory = Directory.CreateTempSubdirectory().FullName;

        public SettingsTests()
        {
            Directory.SetCurrentDirectory(directory);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDirectory);
            Directory.Delete(directory, true);
        }

        [Fact]
        public void SavedSettingsLoadBack()
        {
            new Settings
            {
                CustomPLC = true, CustomVCP = true, ForcePlcWrite = true, CustomToolChangeMacro = true,
                Password = true, VCPorJogPanel = JogPanelorVCP.JogPanel
            }.Save();

            var settings = new Settings();
            settings.Load();

            Assert.True(settings.CustomPLC && settings.CustomVCP && settings.ForcePlcWrite &&
                        settings.CustomToolChangeMacro && settings.Password);
            Assert.Equal(JogPanelorVCP.JogPanel, settings.VCPorJogPanel);
        }

        [Fact]
        public void NoFileGivesDefaults()
        {
            var settings = new Settings();
            settings.Load();

            Assert.False(settings.CustomPLC || settings.CustomVCP || settings.ForcePlcWrite ||
                         settings.CustomToolChangeMacro || settings.Password);
            Assert.Equal(JogPanelorVCP.VCP, settings.VCPorJogPanel);
        }
    }
}
