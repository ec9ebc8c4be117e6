/*
 * Carries everything one example run reads from its JSON file: the installation and licence key,
 * the report window and grid step, the model items, per-source energy readings, price and CO2e
 * points keyed by energy type, and the stops.
 */
using System;
using System.Collections.Generic;
using ALNEVIO.RSProduction.Data.Dto.V2;
using ALNEVIO.RSProduction.Data.Logic;
using ALNEVIO.RSProduction.Framework.DataLink;
using ALNEVIO.RSProduction.Framework.UI.Model;

namespace ALNEVIO.RSProduction.Example
{
    public class PlantInput
    {
        public long Installation { get; set; }

        public string LicenseKey { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public TimeSpan Period { get; set; }

        public List<ModelItem> Items { get; set; }

        public List<ProducingUnitPowerData> PowerSourceData { get; set; }

        public Dictionary<string, List<DataLogValue>> Prices { get; set; }

        public Dictionary<string, List<DataLogValue>> CO2eFactors { get; set; }

        public List<RSStopItem> Stops { get; set; }
    }
}
