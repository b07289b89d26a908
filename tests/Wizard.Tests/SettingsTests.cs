/*
 * Checks that Settings saves each flag and the jog panel choice and reads them back, and that
 * loading with no saved file leaves every flag false and VCP chosen. Both tests run in an empty
 * temp working directory, so the second one finds no file.
 */
using Xunit;

namespace Wizard.Tests
{
    [Collection("WorkingDirectory")]
    public class SettingsTests : TempWorkingDirectory
    {
        [Fact]
        public void SavedSettingsLoadBack()
        {
            new Settings
            {
                CustomPLC = true, CustomVCP = true, ForcePlcWrite = true, CustomToolChangeMacro = true,
                Password = true, VCPorJogPanel = JogPanelorVCP.JogPanel
            }.Save();

            // A new instance starts with nothing in memory, so it can only get values from what
            // Save wrote to disk.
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
            // No Save has run in this test's fresh folder, so Load finds no file.
            settings.Load();

            Assert.False(settings.CustomPLC || settings.CustomVCP || settings.ForcePlcWrite ||
                         settings.CustomToolChangeMacro || settings.Password);
            Assert.Equal(JogPanelorVCP.VCP, settings.VCPorJogPanel);
        }
    }
}
