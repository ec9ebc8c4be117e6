/*
 * Runs one energy report from the JSON file named by the first argument and prints it to standard
 * output. The licence is checked first but only reported, so a refused key prints a line and the
 * calculation still runs. The input's items become the environment's model, and its stops join the
 * shared stop list. The result is then printed unit by unit with each unit's sources indented
 * under it, followed by the plant totals and one line per stop entry.
 */
using System;
using System.IO;
using System.Linq;
using ALNEVIO.RSProduction.Data.Client.Model;
using ALNEVIO.RSProduction.Data.Dto.V2;
using ALNEVIO.RSProduction.Data.Logic;
using ALNEVIO.RSProduction.Framework.Infrastructure;
using ALNEVIO.RSProduction.Framework.Infrastructure.License;
using ALNEVIO.RSProduction.Framework.UI.Model;
using Newtonsoft.Json;

namespace ALNEVIO.RSProduction.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The program needs this argument; without one the indexer throws before anything is
            // read.
            PlantInput input = JsonConvert.DeserializeObject<PlantInput>(File.ReadAllText(args[0]));
            Log log = new Log();

            LicenseHandler licenseHandler = new LicenseHandler(log);
            try
            {
                licenseHandler.LoadLicense(input.Installation, input.LicenseKey);
                Console.WriteLine("Licences: {0}", licenseHandler.Licenses.Count);
            }
            catch (LicenseException e)
            {
                Console.WriteLine("Licence refused: {0}", e.Message);
            }

            RSEnvironment environment = new RSEnvironment { Model = new RSModel { Items = input.Items } };
            // StopItems is static, so stops appended here stay for the rest of the process and are
            // what GetRSStopItemsInIntervalList filters.
            RSStopItem.StopItems.AddRange(input.Stops);
            PowerData data = new PowerCalculator(environment, log).Calculate(input.Start, input.End, input.Period, input.PowerSourceData, input.Prices, input.CO2eFactors);

            // Joins a row's hourly kWh values with spaces; for example, hourly values 5 and 9
            // print as "5 9".
            string Hourly(ProducingUnitPowerData x) => string.Join(" ", x.KiloWattHourValuesPerHour.Select(y => y.Value));
            foreach (ProducingUnitPowerData unit in data.ProducingUnitData)
            {
                Console.WriteLine("{0}: {1} kWh, cost {2}, CO2e {3}, max {4} W, hourly kWh {5}", unit.Name, unit.TotalkWh, unit.TotalCost, unit.TotalCO2e, unit.MaxWatt, Hourly(unit));
                foreach (ProducingUnitPowerData source in unit.PowerSources)
                {
                    Console.WriteLine("  {0} ({1}): {2} kWh, cost {3}, CO2e {4}, max {5} W, hourly kWh {6}; waste {7} kWh, cost {8}, CO2e {9}", source.Name, source.EnergyType, source.TotalkWh, source.TotalCost, source.TotalCO2e, source.MaxWatt, Hourly(source), source.WasteTotalkWh, source.WasteTotalCost, source.WasteTotalCO2e);
                }
            }

            Console.WriteLine("Plant: {0} kWh, cost {1}, CO2e {2}, max {3} W, watt threshold {4}, watt-hour threshold {5}", data.TotalkWh, data.TotalCost, data.TotalCO2e, data.TotalMaxWatt, data.WattThreshold, data.WattHourThreshold);
            foreach (StopDataItem stop in data.TotalStopData)
            {
                Console.WriteLine("Stop {0}: {1} kWh, cost {2}, CO2e {3}, {4} min", stop.StopCodeName, stop.kWh, stop.Cost, stop.Emisson, stop.Duration);
            }
        }
    }
}
