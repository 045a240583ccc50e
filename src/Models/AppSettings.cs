/*
 * Holds the kiosk URL, a PIN hash and a first-run flag, persisted as JSON.
 */
namespace Dzemat.TV.Models
{
    public class AppSettings
    {
        public string Url { get; set; } = string.Empty;
        public string HashedPin { get; set; } = string.Empty;
        public bool IsConfigured { get; set; } = false;
    }
}
