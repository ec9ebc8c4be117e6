/*
 * Gives the calculator the plant model it reports on.
 */
using ALNEVIO.RSProduction.Framework.UI.Model;

namespace ALNEVIO.RSProduction.Framework.Infrastructure
{
    public class RSEnvironment
    {
        public RSModel Model { get; set; }
    }
}
