/*
 * One timestamped reading; only the constructor sets its two parts, so a value does not change
 * once created.
 */
using System;

namespace ALNEVIO.RSProduction.Framework.DataLink
{
    public class DataLogValue
    {
        public DataLogValue(DateTime time, double value)
        {
            this.Time = time;
            this.Value = value;
        }

        public DateTime Time { get; private set; }

        public double Value { get; private set; }
    }
}
