/*
 * One report row, used both for a producing unit and for each of its power sources, with a unit's
 * sources held in PowerSources. Input rows carry the unit, source Guid, energy type, readings and
 * thresholds. The totals, waste figures and per-hour series belong to the report.
 */
using System;
using System.Collections.Generic;
using ALNEVIO.RSProduction.Framework.DataLink;
using ALNEVIO.RSProduction.Framework.UI.Model;

namespace ALNEVIO.RSProduction.Data.Dto.V2
{
    public class ProducingUnitPowerData
    {
        public ModelItem ProducingUnit { get; set; }

        public Guid PowerSource { get; set; }

        public string EnergyType { get; set; }

        public string Name { get; set; }

        public ProducingUnitPowerData Parent { get; set; }

        public List<ProducingUnitPowerData> PowerSources { get; set; } = new List<ProducingUnitPowerData>();

        public List<DataLogValue> KiloWattHourValues { get; set; } = new List<DataLogValue>();

        public List<DataLogValue> KiloWattHourValuesPerHour { get; set; }

        public List<DataLogValue> WattValues { get; set; } = new List<DataLogValue>();

        public List<StopDataItem> StopData { get; set; }

        public double TotalkWh { get; set; }

        public double TotalCost { get; set; }

        public double TotalCO2e { get; set; }

        public double MaxWatt { get; set; }

        public double WattHourThreshold { get; set; }

        public double WattThreshold { get; set; }

        /// <summary>
        /// Energy, cost and CO2e booked to stops; the tests check these figures per source.
        /// </summary>
        public double WasteTotalkWh { get; set; }

        public double WasteTotalCost { get; set; }

        public double WasteTotalCO2e { get; set; }
    }
}
