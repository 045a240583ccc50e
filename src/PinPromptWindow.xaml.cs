/*
 * Guards an action behind a PIN. The dialog reads the typed PIN and compares it through
 * SecurityService against the hash stored in settings, then reports success or refusal through
 * DialogResult. OK and Enter both lead to VerifyPin, while Cancel and Escape close with false.
 * Failed tries are counted per window instance, so a new dialog starts again with three tries.
 */
using System.Windows;
using System.Windows.Input;
using Dzemat.TV.Services;

namespace Dzemat.TV
{
    /// <summary>
    /// Logika interakcji dla okna promptowania PIN
    /// </summary>
    public partial class PinPromptWindow : Window
    {
        private readonly SettingsService _settingsService;
        private readonly SecurityService _securityService;
        /// <summary>
        /// Counts only wrong PINs; empty input is rejected before this counter changes, so it does
        /// not use up a try.
        /// </summary>
        private int _attemptCount = 0;
        private const int MaxAttempts = 3;

        public PinPromptWindow(SettingsService settingsService, SecurityService securityService)
        {
            InitializeComponent();
            _settingsService = settingsService;
            _securityService = securityService;
            pinPasswordBox.Focus();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            VerifyPin();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void PinPasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                VerifyPin();
            }
            else if (e.Key == Key.Escape)
            {
                DialogResult = false;
                Close();
            }
        }

        private void VerifyPin()
        {
            string enteredPin = pinPasswordBox.Password;

            if (string.IsNullOrEmpty(enteredPin))
            {
                ShowError("Please enter a PIN.");
                return;
            }

            // Settings are read again on every attempt, so a hash written during an earlier
            // attempt is used on the next one.
            var settings = _settingsService.LoadSettings();
            string hashedPin = settings.HashedPin;

            // If no PIN is stored, use the default PIN hash
            if (string.IsNullOrEmpty(hashedPin))
            {
                // With no stored hash, the check below runs against the default hash, and that
                // hash is then passed to settings.
                hashedPin = _securityService.GetDefaultPinHash();
                // Store it for future use
                _settingsService.UpdateHashedPin(hashedPin);
            }

            // Verify the entered PIN
            if (_securityService.VerifyPin(enteredPin, hashedPin))
            {
                DialogResult = true;
                Close();
            }
            else
            {
                _attemptCount++;
                
                if (_attemptCount >= MaxAttempts)
                {
                    MessageBox.Show("Too many failed attempts. Access denied.", "Access Denied", MessageBoxButton.OK, MessageBoxImage.Warning);
                    DialogResult = false;
                    Close();
                    return;
                }

                // For example, after the first failure _attemptCount is 1, so 3 - 1 = 2 tries are
                // shown; the third failure closes the dialog before reaching here.
                int remainingAttempts = MaxAttempts - _attemptCount;
                ShowError($"Incorrect PIN. {remainingAttempts} attempts remaining.");
                pinPasswordBox.Clear();
                pinPasswordBox.Focus();
            }
        }

        /// <summary>
        /// Used by both the empty-input path and the wrong-PIN path; the text stays visible until a
        /// later message replaces it.
        /// </summary>
        private void ShowError(string message)
        {
            errorTextBlock.Text = message;
            errorTextBlock.Visibility = Visibility.Visible;
        }
    }
}
