/*
 * Turns a license key into the handler's current license state. LoadLicenseEnvelope decrypts the
 * key, deserializes the resulting JSON into a LicenseEnvelope and accepts it only when its
 * installation number matches the one given. SetCurrentLicensesFromEnvelop copies each product
 * license from the envelope into the handler's properties. It then appends every non-null one,
 * plus every custom license, to the shared licenses collection.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel;
using ALNEVIO.RSProduction.Framework.Infrastructure;

namespace ALNEVIO.RSProduction.Framework.Infrastructure.License
{
    public sealed partial class LicenseHandler : ILicenseHandler
    {
        /// <summary>
        /// Appends to licenses and customLicenses without clearing them first, so each call on the
        /// same handler adds the entries again.
        /// </summary>
        private void SetCurrentLicensesFromEnvelop(LicenseEnvelope licenseEnvelope)
        {
            this.StandardSupportLicense = licenseEnvelope.StandardSupportLicense;
            this.RSActLicense = licenseEnvelope.RSActLicense;
            this.RSAndonLicense = licenseEnvelope.RSAndonLicense;
            this.RSCMMSLicense = licenseEnvelope.RSCMMSLicense;
            this.RSEnergyLicense = licenseEnvelope.RSEnergyLicense;
            this.RSOEETrackLicense = licenseEnvelope.RSOEETrackLicense;
            this.RSOEEPulseLicense = licenseEnvelope.RSOEEPulseLicense;
            // When the envelope has no RSOEETeamLicense, the RSOEELicense value is used in its
            // place.
            this.RSOEETeamLicense = licenseEnvelope.RSOEETeamLicense ?? licenseEnvelope.RSOEELicense;

            // Add license to licensebase list
            if (RSOEETrackLicense != null) this.licenses.Add(this.RSOEETrackLicense);
            if (RSOEEPulseLicense != null) this.licenses.Add(this.RSOEEPulseLicense);
            if (RSOEETeamLicense != null) this.licenses.Add(this.RSOEETeamLicense);
            if (RSActLicense != null) this.licenses.Add(this.RSActLicense);
            if (RSAndonLicense != null) this.licenses.Add(this.RSAndonLicense);
            if (RSCMMSLicense != null) this.licenses.Add(this.RSCMMSLicense);
            if (StandardSupportLicense != null) this.licenses.Add(this.StandardSupportLicense);
            if (RSEnergyLicense != null) this.licenses.Add(this.RSEnergyLicense);

            // Custom licenses go into both collections, so licenses holds product and custom
            // licenses together.
            foreach (RSCustomLicense customLicense in licenseEnvelope.CustomLicenses)
            {
                this.customLicenses.Add(customLicense);
                this.licenses.Add(customLicense);
            }
        }

        private LicenseEnvelope LoadLicenseEnvelope(Int64 installationNumber, String licenseKey)
        {
            // A null or empty key is logged as a warning and yields null rather than an exception.
            if (string.IsNullOrEmpty(licenseKey))
            {
                this.log.Warning("The installation has no license.", nameof(LoadLicenseEnvelope));
                return null;
            }

            this.log.Information("loading license", nameof(LoadLicenseEnvelope));

            string json = this.DecryptLicenseKey(licenseKey);
            LicenseEnvelope licenseEnvelope = JsonConvert.DeserializeObject<LicenseEnvelope>(json);

            // A key that deserializes to nothing, or an envelope whose Installation is, say, 1002
            // when 1001 was passed, raises LicenseException.
            if (licenseEnvelope == null || licenseEnvelope.Installation != installationNumber)
                throw new LicenseException(this.GetType(), "The license is not valid for this installation.");
            return licenseEnvelope;
        }
    }
}
