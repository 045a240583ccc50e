/*
 * Runs once at startup. It registers the program to start with Windows and creates a desktop
 * shortcut, each only when its service reports that it is missing, and then creates and shows the
 * main window.
 */
using System.Windows;
using Dzemat.TV.Services;

namespace Dzemat.TV
{
    /// <summary>
    /// Logika interakcji dla aplikacji
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Rejestracja autostartu
            var startupService = new StartupService();
            // Checking first keeps repeated launches from registering or creating a second time.
            if (!startupService.IsStartupRegistered())
            {
                startupService.RegisterStartup();
            }

            // Tworzenie skrótu na pulpicie
            var shortcutService = new ShortcutService();
            if (!shortcutService.ShortcutExists())
            {
                shortcutService.CreateDesktopShortcut();
            }

            // Główne okno
            var mainWindow = new MainWindow();
            mainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }
    }
}
