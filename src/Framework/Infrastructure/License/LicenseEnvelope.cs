/*
 * Holds what a licence key carries: the installation number, one optional licence for each product
 * slot, and a list of custom licences. The licence JSON built in the tests uses these property
 * names.
 */
using System;
using System.Collections.Generic;

namespace ALNEVIO.RSProduction.Framework.Infrastructure.License
{
    public class LicenseEnvelope
    {
        public Int64 Installation { get; set; }

        public LicenseBase StandardSupportLicense { get; set; }

        public LicenseBase RSActLicense { get; set; }

        public LicenseBase RSAndonLicense { get; set; }

        public LicenseBase RSCMMSLicense { get; set; }

        public LicenseBase RSEnergyLicense { get; set; }

        public LicenseBase RSOEETrackLicense { get; set; }

        public LicenseBase RSOEEPulseLicense { get; set; }

        public LicenseBase RSOEETeamLicense { get; set; }

        public LicenseBase RSOEELicense { get; set; }

        public List<RSCustomLicense> CustomLicenses { get; set; }
    }
}
