/*
 * Common base type for licences; it has no members of its own.
 */
namespace ALNEVIO.RSProduction.Framework.Infrastructure.License
{
    public class LicenseBase
    {
    }
}
