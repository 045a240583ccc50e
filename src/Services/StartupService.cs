/*
 * Makes the running executable launch at user logon by writing its path under the current user's
 * Run registry key, in a value named after the app. Each method opens the key on every call,
 * catches exceptions, and reports the outcome as a bool while logging to debug output.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace Dzemat.TV.Services
{
    /// <summary>
    /// Handles registering the application to run at Windows startup
    /// </summary>
    public class StartupService
    {
        private const string AppName = "Dzemat.TV";
        /// <summary>
        /// The path is relative to HKEY_CURRENT_USER, so it affects only the current user.
        /// </summary>
        private const string RegistryKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Registers the application to start with Windows
        /// </summary>
        /// <returns>True if successful, false otherwise</returns>
        public bool RegisterStartup()
        {
            try
            {
                var exePath = Process.GetCurrentProcess().MainModule?.FileName;
                if (string.IsNullOrEmpty(exePath))
                {
                    Debug.WriteLine("Could not determine executable path");
                    return false;
                }

                // The key is opened writable. A null result means the key is absent, and the
                // method returns false instead of creating it.
                using var key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, true);
                if (key == null)
                {
                    Debug.WriteLine("Could not open registry key");
                    return false;
                }

                // Check if already registered
                var currentValue = key.GetValue(AppName) as string;
                // An exact string match skips the write. A different stored path, for example
                // after the executable moved, is overwritten below.
                if (currentValue == exePath)
                {
                    Debug.WriteLine("Startup already registered");
                    return true;
                }

                key.SetValue(AppName, exePath);
                Debug.WriteLine($"Registered startup: {exePath}");
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error registering startup: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Checks if the application is registered to run at startup
        /// </summary>
        /// <returns>True if registered</returns>
        public bool IsStartupRegistered()
        {
            try
            {
                // The key is opened read-only, since this method only reads the value.
                using var key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, false);
                if (key == null) return false;

                var value = key.GetValue(AppName) as string;
                // Any non-empty value counts, even one pointing at a different executable path.
                return !string.IsNullOrEmpty(value);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error checking startup registration: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Removes the startup registration
        /// </summary>
        /// <returns>True if successful</returns>
        public bool UnregisterStartup()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, true);
                if (key == null) return false;

                // Passing false means a missing value is not an error, so this returns true even
                // when nothing was registered.
                key.DeleteValue(AppName, false);
                Debug.WriteLine("Unregistered startup");
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error unregistering startup: {ex.Message}");
                return false;
            }
        }
    }
}
