/*
 * Checks that the licence handler grants nothing without a valid key. A missing key leaves the
 * licence list empty, and malformed or unverified keys are refused with the shared message and
 * also leave it empty.
 */
using System;
using System.Text;
using ALNEVIO.RSProduction.Framework.Infrastructure;
using ALNEVIO.RSProduction.Framework.Infrastructure.License;
using Xunit;

namespace ALNEVIO.RSProduction.Tests
{
    public class LicenseHandlerTests
    {
        [Fact]
        public void NoKeyLeavesTheInstallationUnlicensed()
        {
            LicenseHandler handler = new LicenseHandler(new Log());

            handler.LoadLicense(42, "");

            Assert.Empty(handler.Licenses);
        }

        [Fact]
        public void KeyThatDoesNotVerifyIsRefused()
        {
            string json = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"Installation\":42,\"RSEnergyLicense\":{},\"CustomLicenses\":[]}"));
            LicenseHandler handler = new LicenseHandler(new Log());

            // The first key has no '.'. The second has two valid Base64 parts but a signature that
            // is not one for that JSON, so both reach the same refusal.
            foreach (string key in new[] { "not a key", json + "." + Convert.ToBase64String(new byte[256]) })
            {
                LicenseException exception = Assert.Throws<LicenseException>(() => handler.LoadLicense(42, key));
                Assert.Equal("The license key is not valid.", exception.Message);
            }

            Assert.Empty(handler.Licenses);
        }
    }
}
