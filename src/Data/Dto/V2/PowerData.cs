/*
 * Plant-level result of a calculation: the per-unit reports, plant series and totals, thresholds
 * and stop figures. Only ProducingUnitData starts filled, with an empty list; the other lists stay
 * null until they are set.
 */
using System.Collections.Generic;
using ALNEVIO.RSProduction.Framework.DataLink;

namespace ALNEVIO.RSProduction.Data.Dto.V2
{
    public class PowerData
    {
        public List<ProducingUnitPowerData> ProducingUnitData { get; set; } = new List<ProducingUnitPowerData>();

        public List<DataLogValue> TotalWattHourValues { get; set; }

        public List<DataLogValue> TotalWattHourValuesPerHour { get; set; }

        public List<DataLogValue> TotalWattValues { get; set; }

        public double TotalkWh { get; set; }

        public double TotalCost { get; set; }

        public double TotalCO2e { get; set; }

        public double TotalMaxWatt { get; set; }

        public double WattHourThreshold { get; set; }

        public double WattThreshold { get; set; }

        public List<StopDataItem> TotalStopData { get; set; }
    }
}
