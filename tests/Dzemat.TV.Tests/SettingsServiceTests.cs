/*
 * Checks that settings written by one SettingsService instance are read back by a new instance.
 * The constructor points XDG_DATA_HOME at a fresh temporary folder, and Dispose restores the old
 * value and deletes that folder. Because xUnit creates the class again for each test, every test
 * starts with no settings file.
 */
using System;
using System.IO;
using Dzemat.TV.Services;
using Xunit;

namespace Dzemat.TV.Tests
{
    /// <summary>
    /// Points local application data at a new temporary folder (XDG_DATA_HOME on Linux). The folder
    /// must exist, or GetFolderPath returns "". Every test that changes it stays in this class.
    /// </summary>
    public class SettingsServiceTests : IDisposable
    {
        private const string Url = "https://example.org/tv";
        /// <summary>
        /// Captured before the constructor overwrites it; if it was unset, restoring null removes
        /// the variable again.
        /// </summary>
        private readonly string? _previousDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string _dataHome = Directory.CreateTempSubdirectory("dzemat-tv-").FullName;

        public SettingsServiceTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previousDataHome);
            // Recursive, so the settings folder and file written under the temporary root are
            // removed too.
            Directory.Delete(_dataHome, true);
        }

        [Fact]
        public void UrlIsKeptForTheNextStart()
        {
            // With no settings file yet, loading gives unconfigured defaults.
            Assert.False(new SettingsService().LoadSettings().IsConfigured);

            new SettingsService().UpdateUrl(Url);

            var settings = new SettingsService().LoadSettings();
            Assert.Equal(Url, settings.Url);
            Assert.True(settings.IsConfigured);
        }

        [Fact]
        public void UpdateHashedPinKeepsUrl()
        {
            var settingsService = new SettingsService();
            settingsService.UpdateUrl(Url);
            settingsService.UpdateHashedPin("hash");

            var settings = new SettingsService().LoadSettings();
            Assert.Equal(Url, settings.Url);
            Assert.Equal("hash", settings.HashedPin);
        }

        [Fact]
        public void SettingsFileThatIsNotJsonLoadsAsDefaults()
        {
            // Writes unparseable text at the settings path this test expects, under the temporary
            // data home.
            Directory.CreateDirectory(Path.Combine(_dataHome, "Dzemat.TV"));
            File.WriteAllText(Path.Combine(_dataHome, "Dzemat.TV", "settings.json"), "not json");

            var settings = new SettingsService().LoadSettings();
            Assert.False(settings.IsConfigured);
            Assert.Equal(string.Empty, settings.Url);
        }
    }
}
