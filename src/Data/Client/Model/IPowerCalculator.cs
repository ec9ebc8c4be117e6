/*
 * Contract for turning per-source energy readings, price points and CO2e points over a time
 * window, sampled every period, into one PowerData report.
 */
using System;
using System.Collections.Generic;
using ALNEVIO.RSProduction.Data.Dto.V2;
using ALNEVIO.RSProduction.Framework.DataLink;

namespace ALNEVIO.RSProduction.Data.Client.Model
{
    public interface IPowerCalculator
    {
        PowerData Calculate(DateTime start, DateTime end, TimeSpan period, List<ProducingUnitPowerData> powerSourceData, Dictionary<string, List<DataLogValue>> prices, Dictionary<string, List<DataLogValue>> co2eFactors);
    }
}
