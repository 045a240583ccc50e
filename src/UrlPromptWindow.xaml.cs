/*
 * Lets staff edit the page address kept in settings. The box is filled with the stored URL, and
 * Save or Enter runs SaveUrl, which trims the text, checks it in three steps and stores it through
 * SettingsService. Success closes with true; a failed check or a failed save keeps the dialog open
 * and shows a message.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Dzemat.TV.Services;

namespace Dzemat.TV
{
    /// <summary>
    /// Logika interakcji dla okna promptowania URL
    /// </summary>
    public partial class UrlPromptWindow : Window
    {
        private readonly SettingsService _settingsService;

        public UrlPromptWindow(SettingsService settingsService)
        {
            InitializeComponent();
            _settingsService = settingsService;
            var settings = _settingsService.LoadSettings();
            if (!string.IsNullOrEmpty(settings.Url))
            {
                urlTextBox.Text = settings.Url;
                urlTextBox.SelectAll();
            }
            urlTextBox.Focus();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            SaveUrl();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void UrlTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                SaveUrl();
            }
            else if (e.Key == Key.Escape)
            {
                DialogResult = false;
                Close();
            }
        }

        private void SaveUrl()
        {
            // Trimming first means text made only of spaces counts as empty, and spaces at either
            // end are not saved.
            string url = urlTextBox.Text.Trim();

            // Validate URL
            if (string.IsNullOrEmpty(url))
            {
                ShowError("Please enter a URL.");
                return;
            }

            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && 
                !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                ShowError("URL must start with http:// or https://");
                return;
            }

            if (!Uri.TryCreate(url, UriKind.Absolute, out _))
            {
                ShowError("Invalid URL format.");
                return;
            }

            try
            {
                _settingsService.UpdateUrl(url);
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                // Only the save step can throw here; the message is shown and the dialog stays
                // open, so the user can try again.
                ShowError($"Error saving URL: {ex.Message}");
            }
        }

        private void ShowError(string message)
        {
            errorTextBlock.Text = message;
            errorTextBlock.Visibility = Visibility.Visible;
        }
    }
}
