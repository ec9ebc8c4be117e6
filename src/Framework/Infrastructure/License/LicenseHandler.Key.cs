/*
 * Holds the licences granted to an installation and loads them from a key. DecryptLicenseKey
 * checks the key against the embedded public key and either yields the licence JSON or throws.
 * LoadLicense obtains an envelope and, when one comes back, copies its licences into this handler,
 * so a throw while loading applies nothing. A key that cannot be decoded or checked is also logged
 * as a warning.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace ALNEVIO.RSProduction.Framework.Infrastructure.License
{
    public sealed partial class LicenseHandler
    {
        /// <summary>
        /// Only the public half of the key pair is held here; no genuine licence key exists.
        /// </summary>
        private const string PublicKey =
            "-----BEGIN PUBLIC KEY-----\n" +
            "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAgwmL+LEjtuT8d/wHVto6\n" +
            "arx35I/jZGBGC2BASUuxx0Csij03hrGpZ44yE9ZX0F2gzdLDJvVmFmYLvU2ulU0h\n" +
            "5zg2fieU6yOvLVgTYLItLUXV/VodpZLmiAnRLbYaxiL7mEAw5aQ7lc+CsezZhhwx\n" +
            "ZEqn9y2anOHyCmP5KwoxcH3Im81u69j3Gr0XxF3XOfZrxkHwg4nl9FZGUKBFdGQU\n" +
            "19yLNcKTZlDoHaw1jPdXIHhqG5uQYFPIbV5BS6rbUPCOuyinK8LstSykN+e7VmyI\n" +
            "yCUtmtIgKQaHO64nua85C3lkO3wvHGynZEwnhj7J6KO30hl6Fh0Tz9quIa/GcRQP\n" +
            "pQIDAQAB\n" +
            "-----END PUBLIC KEY-----";

        private readonly Log log;
        /// <summary>
        /// Starts empty; the tests expect it to stay empty after a missing or refused key.
        /// </summary>
        private readonly List<LicenseBase> licenses = new List<LicenseBase>();
        private readonly List<RSCustomLicense> customLicenses = new List<RSCustomLicense>();

        public LicenseHandler(Log log)
        {
            this.log = log;
        }

        public LicenseBase StandardSupportLicense { get; private set; }

        public LicenseBase RSActLicense { get; private set; }

        public LicenseBase RSAndonLicense { get; private set; }

        public LicenseBase RSCMMSLicense { get; private set; }

        public LicenseBase RSEnergyLicense { get; private set; }

        public LicenseBase RSOEETrackLicense { get; private set; }

        public LicenseBase RSOEEPulseLicense { get; private set; }

        public LicenseBase RSOEETeamLicense { get; private set; }

        /// <summary>
        /// Returns the list itself rather than a copy, so it reflects later loads.
        /// </summary>
        public IReadOnlyList<LicenseBase> Licenses
        {
            get { return this.licenses; }
        }

        public void LoadLicense(Int64 installationNumber, String licenseKey)
        {
            LicenseEnvelope licenseEnvelope = this.LoadLicenseEnvelope(installationNumber, licenseKey);
            if (licenseEnvelope != null)
                this.SetCurrentLicensesFromEnvelop(licenseEnvelope);
        }

        /// <summary>
        /// The key is the Base64 of the licence JSON, a '.', and the Base64 of an RSA SHA-256
        /// PKCS#1 signature of those bytes. The JSON is returned only when the signature verifies.
        /// </summary>
        private string DecryptLicenseKey(string licenseKey)
        {
            // A key with no '.' or with more than one, such as "not a key" or "a.b.c", gives other
            // than two parts and goes straight to the refusal below.
            string[] parts = licenseKey.Split('.');
            try
            {
                if (parts.Length == 2)
                {
                    byte[] json = Convert.FromBase64String(parts[0]);
                    byte[] signature = Convert.FromBase64String(parts[1]);
                    using (RSA rsa = RSA.Create())
                    {
                        rsa.ImportFromPem(PublicKey);
                        // The signature must cover the exact decoded bytes of the first part;
                        // those bytes are read as UTF-8 text only after they verify.
                        if (rsa.VerifyData(json, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                            return Encoding.UTF8.GetString(json);
                    }
                }
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                // Only format and cryptographic failures are logged, and control then falls
                // through to the same refusal.
                this.log.Warning(e.Message, nameof(DecryptLicenseKey));
            }

            // Reached for a wrong part count, a failed verification or a caught exception, so
            // every failure gives one message that callers cannot tell apart.
            throw new LicenseException(this.GetType(), "The license key is not valid.");
        }
    }
}
