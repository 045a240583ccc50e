/*
 * Reads and writes the app's settings as indented JSON in a per-user local application data
 * folder, and keeps one in-memory copy after the first read. Each later load returns that same
 * object. The update methods change it in place before writing it out, so callers already holding
 * it see the change too.
 */
using System;
using System.IO;
using System.Text.Json;
using Dzemat.TV.Models;

namespace Dzemat.TV.Services
{
    /// <summary>
    /// Handles loading and saving application settings
    /// </summary>
    public class SettingsService
    {
        private readonly string _settingsFilePath;
        /// <summary>
        /// This stays null until the first load or save. After that it is never reset, so edits
        /// made to the file outside this instance are not seen.
        /// </summary>
        private AppSettings? _cachedSettings;

        public SettingsService()
        {
            var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var loginkioskPath = Path.Combine(appDataPath, "Dzemat.TV");
            
            // Ensure directory exists
            Directory.CreateDirectory(loginkioskPath);
            
            _settingsFilePath = Path.Combine(loginkioskPath, "settings.json");
        }

        /// <summary>
        /// Loads settings from disk
        /// </summary>
        /// <returns>App settings</returns>
        public AppSettings LoadSettings()
        {
            if (_cachedSettings != null)
                return _cachedSettings;

            // A missing file yields defaults without writing anything, so IsConfigured stays false
            // until a save.
            if (!File.Exists(_settingsFilePath))
            {
                _cachedSettings = new AppSettings();
                return _cachedSettings;
            }

            try
            {
                var json = File.ReadAllText(_settingsFilePath);
                // A file holding the JSON literal null deserializes to null and is replaced by
                // defaults. Unreadable or malformed JSON falls to the catch, which also returns
                // defaults.
                _cachedSettings = JsonSerializer.Deserialize<AppSettings>(json) ?? new AppSettings();
                return _cachedSettings;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"Error loading settings: {ex.Message}");
                _cachedSettings = new AppSettings();
                return _cachedSettings;
            }
        }

        /// <summary>
        /// Saves settings to disk
        /// </summary>
        /// <param name="settings">Settings to save</param>
        public void SaveSettings(AppSettings settings)
        {
            try
            {
                var options = new JsonSerializerOptions { WriteIndented = true };
                var json = JsonSerializer.Serialize(settings, options);
                File.WriteAllText(_settingsFilePath, json);
                // The cache is replaced only after the write succeeds. On failure the exception is
                // rethrown to the caller.
                _cachedSettings = settings;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"Error saving settings: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Updates the URL setting
        /// </summary>
        /// <param name="url">New URL</param>
        public void UpdateUrl(string url)
        {
            var settings = LoadSettings();
            settings.Url = url;
            settings.IsConfigured = true;
            SaveSettings(settings);
        }

        /// <summary>
        /// Updates the hashed PIN setting
        /// </summary>
        /// <param name="hashedPin">New hashed PIN</param>
        public void UpdateHashedPin(string hashedPin)
        {
            var settings = LoadSettings();
            settings.HashedPin = hashedPin;
            SaveSettings(settings);
        }
    }
}
