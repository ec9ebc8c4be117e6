/*
 * A licence of the custom kind, listed in an envelope's CustomLicenses; it adds no members.
 */
namespace ALNEVIO.RSProduction.Framework.Infrastructure.License
{
    public class RSCustomLicense : LicenseBase
    {
    }
}
