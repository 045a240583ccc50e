/*
 * Checks SecurityService PIN verification: the default PIN hash accepts "1234" and rejects another
 * PIN, an empty stored hash is verified as if it were the default, and an empty PIN throws
 * ArgumentException.
 */
using System;
using Dzemat.TV.Services;
using Xunit;

namespace Dzemat.TV.Tests
{
    public class SecurityServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test gets its own
        /// service.
        /// </summary>
        private readonly SecurityService _securityService = new SecurityService();

        [Fact]
        public void DefaultPinPassesAndAnotherPinFails()
        {
            var hash = _securityService.GetDefaultPinHash();

            Assert.True(_securityService.VerifyPin("1234", hash));
            Assert.False(_securityService.VerifyPin("4321", hash));
        }

        [Fact]
        public void EmptyStoredHashFallsBackToDefaultPin()
        {
            Assert.True(_securityService.VerifyPin("1234", string.Empty));
            Assert.False(_securityService.VerifyPin("0000", string.Empty));
        }

        [Fact]
        public void EmptyPinIsRefused()
        {
            Assert.Throws<ArgumentException>(() => _securityService.VerifyPin(string.Empty, _securityService.GetDefaultPinHash()));
        }
    }
}
