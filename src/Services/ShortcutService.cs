/*
 * Creates a desktop .lnk that points at the running executable, using the WScript.Shell COM object
 * through late-bound dynamic calls. The public methods catch exceptions and report the outcome as
 * a bool, writing details only to debug output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Dzemat.TV.Services
{
    /// <summary>
    /// Handles desktop shortcut creation
    /// </summary>
    public class ShortcutService
    {
        private const string ShortcutName = "Dzemat.TV.lnk";

        /// <summary>
        /// Creates a desktop shortcut for the application
        /// </summary>
        /// <returns>True if successful, false otherwise</returns>
        public bool CreateDesktopShortcut()
        {
            try
            {
                var desktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // A file already at this path counts as success, and where it points is not
                // checked.
                var shortcutPath = Path.Combine(desktopFolder, ShortcutName);

                // Check if shortcut already exists
                if (File.Exists(shortcutPath))
                {
                    Debug.WriteLine("Desktop shortcut already exists");
                    return true;
                }

                // Get current executable path
                var exePath = Process.GetCurrentProcess().MainModule?.FileName;
                // A null MainModule becomes a null path through the ?. operator, which gives a
                // false result.
                if (string.IsNullOrEmpty(exePath))
                {
                    Debug.WriteLine("Could not determine executable path");
                    return false;
                }

                // Create shortcut using WScript.Shell COM object
                CreateShortcut(shortcutPath, exePath, "Dzemat.TV Kiosk Browser");

                Debug.WriteLine($"Created desktop shortcut: {shortcutPath}");
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error creating desktop shortcut: {ex.Message}");
                return false;
            }
        }

        private void CreateShortcut(string shortcutPath, string targetPath, string description)
        {
            // Use WScript.Shell COM object to create .lnk file
            var shellType = Type.GetTypeFromProgID("WScript.Shell");
            // GetTypeFromProgID returns null when the ProgID isn't registered. That case becomes
            // an exception, which CreateDesktopShortcut catches.
            if (shellType == null)
                throw new Exception("Could not create WScript.Shell instance");

            // dynamic defers member lookup on the COM object to run time, so a wrong member name
            // fails only when it is called.
            dynamic shell = Activator.CreateInstance(shellType);

            try
            {
                dynamic shortcut = shell.CreateShortcut(shortcutPath);
                shortcut.TargetPath = targetPath;
                shortcut.WorkingDirectory = Path.GetDirectoryName(targetPath);
                shortcut.Description = description;
                // The ",0" suffix selects the first icon resource in the executable.
                shortcut.IconLocation = targetPath + ",0";
                shortcut.Save();
            }
            finally
            {
                // This runs even when Save throws, releasing the shell reference before the
                // exception reaches the caller's catch.
                Marshal.ReleaseComObject(shell);
            }
        }

        /// <summary>
        /// Checks if the desktop shortcut exists
        /// </summary>
        /// <returns>True if shortcut exists</returns>
        public bool ShortcutExists()
        {
            try
            {
                var desktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                var shortcutPath = Path.Combine(desktopFolder, ShortcutName);
                // This only checks that a file with the shortcut's name exists on the desktop; any
                // exception gives false.
                return File.Exists(shortcutPath);
            }
            catch
            {
                return false;
            }
        }
    }
}
