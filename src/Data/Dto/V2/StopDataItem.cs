/*
 * One stop line of the report: its time span, duration, reason name and colour, and the energy,
 * cost and CO2e charged to it.
 */
using System;

namespace ALNEVIO.RSProduction.Data.Dto.V2
{
    public class StopDataItem
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        /// <summary>
        /// Minutes.
        /// </summary>
        public double Duration { get; set; }

        public string StopCodeName { get; set; }

        public string StopCodeColor { get; set; }

        public double kWh { get; set; }

        public double Cost { get; set; }

        public double Emisson { get; set; }
    }
}
