/*
 * Hosts a full-window WebView2 browser that opens the saved URL, or a modal prompt first when no
 * URL is configured. The same settings and security service instances are passed to the dialogs,
 * so a URL saved there is seen by this window's next LoadSettings call. Ctrl+Shift+U opens a PIN
 * dialog and, on success, the URL prompt again.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Dzemat.TV.Services;
using Dzemat.TV.Models;

namespace Dzemat.TV
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The same instance is given to both dialogs, so its in-memory cache is shared with them.
        /// </summary>
        private readonly SettingsService _settingsService;
        private readonly SecurityService _securityService;
        private readonly MidnightReloadService _midnightReloadService;

        public MainWindow()
        {
            InitializeComponent();
            _settingsService = new SettingsService();
            _securityService = new SecurityService();
            // ReloadBrowser is handed in as the callback, but nothing is scheduled until Start is
            // called after WebView2 setup succeeds.
            _midnightReloadService = new MidnightReloadService(ReloadBrowser);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeWebView();
        }

        /// <summary>
        /// It is async void so the Loaded handler can call it. Exceptions thrown inside the try are
        /// shown in a message box instead of being rethrown.
        /// </summary>
        private async void InitializeWebView()
        {
            try
            {
                // Initialize WebView2
                await webView.EnsureCoreWebView2Async();

                // Load settings
                var settings = _settingsService.LoadSettings();

                // A settings file that holds a URL but has IsConfigured false still counts as a
                // first run.
                if (!settings.IsConfigured || string.IsNullOrEmpty(settings.Url))
                {
                    // First run - show URL prompt
                    ShowUrlPrompt();
                }
                else
                {
                    // Load saved URL
                    LoadUrl(settings.Url);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error initializing browser: {ex.Message}", 
                    "Dzemat.TV Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void WebView_CoreWebView2InitializationCompleted(object sender, 
            Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            // The kiosk settings and the reload timer are set up only on success.
            if (e.IsSuccess)
            {
                // Configure WebView settings for kiosk mode
                webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                webView.CoreWebView2.Settings.AreDevToolsEnabled = false;
                webView.CoreWebView2.Settings.IsStatusBarEnabled = false;

                // Start midnight reload service
                _midnightReloadService.Start();
            }
            else
            {
                MessageBox.Show($"WebView2 initialization failed: {e.InitializationException?.Message}", 
                    "Dzemat.TV Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void LoadUrl(string url)
        {
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    // new Uri throws for a string that isn't an absolute URI; the catch below
                    // reports it, and the loading panel then stays visible.
                    webView.Source = new Uri(url);
                    loadingPanel.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error loading URL: {ex.Message}", 
                    "Dzemat.TV Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ReloadBrowser()
        {
            // Invoke runs the reload on the window's dispatcher thread, and runs it directly when
            // the caller is already on that thread.
            Dispatcher.Invoke(() =>
            {
                webView.Reload();
            });
        }

        private void ShowUrlPrompt()
        {
            var urlPrompt = new UrlPromptWindow(_settingsService);
            urlPrompt.Owner = this;
            urlPrompt.ShowDialog();

            // After URL is saved, load it
            var settings = _settingsService.LoadSettings();
            // On the PIN path with a URL already saved, closing the dialog without saving still
            // passes this check and reloads the old URL. Shutdown happens only when no URL is
            // configured.
            if (settings.IsConfigured && !string.IsNullOrEmpty(settings.Url))
            {
                LoadUrl(settings.Url);
            }
            else
            {
                // User cancelled - close app
                Application.Current.Shutdown();
            }
        }

        private void ShowPinPrompt()
        {
            var pinPrompt = new PinPromptWindow(_settingsService, _securityService);
            pinPrompt.Owner = this;
            if (pinPrompt.ShowDialog() == true)
            {
                ShowUrlPrompt();
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Check for Ctrl+Shift+U
            if (Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // Modifiers must equal exactly Ctrl+Shift, so adding Alt does not match. Handled
                // stops the key from routing further.
                if (e.Key == Key.U)
                {
                    e.Handled = true;
                    ShowPinPrompt();
                }
            }
        }
    }
}
