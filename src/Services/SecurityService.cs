using System;
using System.Security.Cryptography;
using System.Text;

namespace Dzemat.TV.Services
{
    /// <summary>
    /// Handles PIN hashing and verification
    /// </summary>
    public class SecurityService
    {
        /// <summary>
        /// Default PIN: 1234
        /// </summary>
        public const string DefaultPin = "1234";

        /// <summary>
        /// Hashes a PIN using SHA256
        /// </summary>
        /// <param name="pin">The PIN to hash</param>
        /// <returns>Base64 encoded hash</returns>
        public string HashPin(string pin)
        {
            if (string.IsNullOrEmpty(pin))
                throw new ArgumentException("PIN cannot be empty", nameof(pin));

            using (var sha256 = SHA256.Create())
            {
                var bytes = Encoding.UTF8.GetBytes(pin);
                var hashBytes = sha256.ComputeHash(bytes);
                return Convert.ToBase64String(hashBytes);
            }
        }

        /// <summary>
        /// Verifies if an entered PIN matches the stored hash
        /// </summary>
        /// <param name="pin">The PIN to verify</param>
        /// <param name="storedHash">The stored hashed PIN</param>
        /// <returns>True if PIN matches, false otherwise</returns>
        public bool VerifyPin(string pin, string storedHash)
        {
            // If no hash stored, default PIN should match
            if (string.IsNullOrEmpty(storedHash))
            {
                var defaultHash = HashPin(DefaultPin);
                return HashPin(pin) == defaultHash;
            }

            var enteredHash = HashPin(pin);
            return enteredHash == storedHash;
        }

        /// <summary>
        /// Gets the default PIN hash
        /// </summary>
        /// <returns>Hash of the default PIN (1234)</returns>
        public string GetDefaultPinHash()
        {
            return HashPin(DefaultPin);
        }
    }
}
