/*
 * Signals a refused licence; Source holds the short name of the type that raised it.
 */
using System;

namespace ALNEVIO.RSProduction.Framework.Infrastructure.License
{
    public class LicenseException : Exception
    {
        public LicenseException(Type source, string message)
            : base(message)
        {
            this.Source = source.Name;
        }
    }
}
