/*
 * Contract for loading a licence key for an installation and exposing the licences it grants.
 */
using System;
using System.Collections.Generic;

namespace ALNEVIO.RSProduction.Framework.Infrastructure.License
{
    public interface ILicenseHandler
    {
        IReadOnlyList<LicenseBase> Licenses { get; }

        void LoadLicense(Int64 installationNumber, String licenseKey);
    }
}
