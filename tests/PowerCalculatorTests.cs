/*
 * Runs the calculator on a small fixed plant and checks the report against figures worked out by
 * hand from the readings, prices and factors. Calculate builds the model, the source rows and the
 * price and CO2e points, and Source and Values turn compact arrays into input rows. AssertFigures
 * and AssertWaste compare to six decimal places. Stops go into the shared static list inside each
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALNEVIO.RSProduction.Data.Client.Model;
using ALNEVIO.RSProduction.Data.Dto.V2;
using ALNEVIO.RSProduction.Data.Logic;
using ALNEVIO.RSProduction.Framework.DataLink;
using ALNEVIO.RSProduction.Framework.Infrastructure;
using ALNEVIO.RSProduction.Framework.UI.Model;
using Xunit;

namespace ALNEVIO.RSProduction.Tests
{
    /// <summary>
    /// A plant of two units and three sources on a 30-minute grid from 00:00 to 02:00:
    /// press (electricity and gas) and oven (electricity, no watt readings). Electricity costs
    /// 0.20 from the day before and 0.30 from 01:00.
    /// </summary>
    public class PowerCalculatorTests
    {
        private static readonly DateTime Start = new DateTime(2026, 1, 1);

        private readonly ModelItem press = new ModelItem { Id = Guid.NewGuid(), Caption = "Press" };
        private readonly ModelItem oven = new ModelItem { Id = Guid.NewGuid(), Caption = "Oven" };
        private readonly ModelItem pressMains = new ModelItem { Id = Guid.NewGuid(), Caption = "Press mains" };
        private readonly ModelItem pressGas = new ModelItem { Id = Guid.NewGuid(), Caption = "Press gas" };
        private readonly ModelItem ovenMains = new ModelItem { Id = Guid.NewGuid(), Caption = "Oven mains" };

        public PowerCalculatorTests()
        {
            // StopItems is static and xUnit makes a new instance for each test, so clearing it
            // here keeps one test's stops out of the next.
            RSStopItem.StopItems.Clear();
        }

        [Fact]
        public void EnergyReportPerUnitSourceAndPlant()
        {
            PowerData data = this.Calculate();

            Assert.Equal(new[] { "Oven", "Press" }, data.ProducingUnitData.Select(x => x.Name));
            ProducingUnitPowerData oven = data.ProducingUnitData[0];
            ProducingUnitPowerData press = data.ProducingUnitData[1];

            // Mains gives 1+2+3+4 = 10 kWh and gas gives 2+2 = 4, for 14 in all. Cost is 0.2*(1+2)
            // + 0.3*(3+4) = 2.7 for mains plus 0.1*4 = 0.4 for gas. CO2e is 0.5*10 + 0.2*4 = 5.8.
            // The watt sum reaches 350 at 00:00 (100+250) and at 00:30 (300+50).
            AssertFigures(press, 14, 3.1, 5.8, 350);
            // The first hour holds mains 1+2 and gas 2; the second holds mains 3+4 and gas 2.
            Assert.Equal(new[] { 5.0, 9.0 }, press.KiloWattHourValuesPerHour.Select(x => x.Value));
            // This is the two sources' watt thresholds, 500 + 200.
            Assert.Equal(700, press.WattThreshold);
            Assert.Equal(new[] { "Press mains", "Press gas" }, press.PowerSources.Select(x => x.Name));
            AssertFigures(press.PowerSources[0], 10, 2.7, 5, 300);
            AssertFigures(press.PowerSources[1], 4, 0.4, 0.8, 250);
            Assert.Equal("gas", press.PowerSources[1].EnergyType);

            // 5 kWh at 00:30 at 0.2 plus 1 kWh at 01:30 at 0.3 gives cost 1.3. With no watt
            // readings, the max and the watt threshold are expected to be 0.
            AssertFigures(oven, 6, 1.3, 3, 0);
            Assert.Equal(0, oven.WattThreshold);
            Assert.Equal(2, oven.WattHourThreshold);

            // Plant totals add both units: 14+6 kWh, 3.1+1.3 cost and 5.8+3 CO2e. The watt-hour
            // threshold 10 is 5+3+2.
            Assert.Equal(20, data.TotalkWh, 6);
            Assert.Equal(4.4, data.TotalCost, 6);
            Assert.Equal(8.8, data.TotalCO2e, 6);
            Assert.Equal(350, data.TotalMaxWatt);
            Assert.Equal(700, data.WattThreshold);
            Assert.Equal(10, data.WattHourThreshold);
            // Each hour sums to 10: 1+2+2+5 in the first and 3+4+2+1 in the second.
            Assert.Equal(new[] { Start, Start.AddHours(1) }, data.TotalWattHourValuesPerHour.Select(x => x.Time));
            Assert.Equal(new[] { 10.0, 10.0 }, data.TotalWattHourValuesPerHour.Select(x => x.Value));
        }

        [Fact]
        public void StopWastePerSourceAndByReason()
        {
            // The jam covers 00:30 to 01:00 on the press. The setup starts at 01:15 on the oven
            // and runs past the report end at 02:00.
            RSStopItem.StopItems.Add(new RSStopItem { Item = this.press, IntervalStart = Start.AddMinutes(30), IntervalEnd = Start.AddMinutes(60), StopReasonCaption = "Jam" });
            RSStopItem.StopItems.Add(new RSStopItem { Item = this.oven, IntervalStart = Start.AddMinutes(75), IntervalEnd = Start.AddHours(3), StopReasonCaption = "Setup" });

            PowerData data = this.Calculate();

            ProducingUnitPowerData press = data.ProducingUnitData.Single(x => x.Name == "Press");
            // Mains points at 00:30 (2) and 01:00 (3) give 5 kWh, costing 0.4 + 0.9 = 1.3. Gas
            // counts only its 01:00 point, 2 kWh at 0.1.
            AssertWaste(press.PowerSources[0], 5, 1.3, 2.5);
            AssertWaste(press.PowerSources[1], 2, 0.2, 0.4);
            // The oven's only point inside the setup is 1 kWh at 01:30, priced at 0.3 with factor
            // 0.5.
            AssertWaste(data.ProducingUnitData.Single(x => x.Name == "Oven").PowerSources[0], 1, 0.3, 0.5);

            Assert.Equal(new[] { "Jam", "Setup" }, data.TotalStopData.Select(x => x.StopCodeName));
            // The jam totals both press sources: 5+2 kWh, 1.3+0.2 cost and 2.5+0.4 CO2e.
            Assert.Equal(7, data.TotalStopData[0].kWh, 6);
            Assert.Equal(1.5, data.TotalStopData[0].Cost, 6);
            Assert.Equal(2.9, data.TotalStopData[0].Emisson, 6);
            // 45 minutes runs from 01:15 to the report end at 02:00, not to the stop's own end.
            Assert.Equal(45, data.TotalStopData[1].Duration, 6);
            Assert.Equal(0.3, data.TotalStopData[1].Cost, 6);
        }

        [Fact]
        public void NoInputGivesAnEmptyReport()
        {
            PowerCalculator calculator = new PowerCalculator(new RSEnvironment { Model = new RSModel { Items = new List<ModelItem>() } }, new Log());

            PowerData data = calculator.Calculate(Start, Start.AddHours(2), TimeSpan.FromMinutes(30), new List<ProducingUnitPowerData>(), new Dictionary<string, List<DataLogValue>>(), new Dictionary<string, List<DataLogValue>>());

            // Even with no input, the stop and per-hour lists are expected to exist as empty lists
            // rather than null.
            Assert.Empty(data.ProducingUnitData);
            Assert.Empty(data.TotalStopData);
            Assert.Empty(data.TotalWattHourValuesPerHour);
            Assert.Equal(0, data.TotalkWh);
            Assert.Equal(0, data.TotalMaxWatt);
        }

        private PowerData Calculate()
        {
            RSEnvironment environment = new RSEnvironment
            {
                Model = new RSModel { Items = new List<ModelItem> { this.press, this.oven, this.pressMains, this.pressGas, this.ovenMains } }
            };
            List<ProducingUnitPowerData> sources = new List<ProducingUnitPowerData>
            {
                Source(this.press, this.pressMains, "electricity", new double[] { 0, 1, 30, 2, 60, 3, 90, 4 }, new double[] { 0, 100, 30, 300, 60, 200, 90, 100 }, 500, 5),
                Source(this.press, this.pressGas, "gas", new double[] { 0, 2, 60, 2 }, new double[] { 0, 250, 30, 50 }, 200, 3),
                Source(this.oven, this.ovenMains, "electricity", new double[] { 30, 5, 90, 1 }, new double[0], 700, 2),
            };
            Dictionary<string, List<DataLogValue>> prices = new Dictionary<string, List<DataLogValue>>
            {
                { "electricity", Values(new double[] { -1440, 0.2, 60, 0.3 }) },
                { "gas", Values(new double[] { 0, 0.1 }) },
            };
            Dictionary<string, List<DataLogValue>> factors = new Dictionary<string, List<DataLogValue>>
            {
                { "electricity", Values(new double[] { 0, 0.5 }) },
                { "gas", Values(new double[] { 0, 0.2 }) },
            };

            return new PowerCalculator(environment, new Log()).Calculate(Start, Start.AddHours(2), TimeSpan.FromMinutes(30), sources, prices, factors);
        }

        private static ProducingUnitPowerData Source(ModelItem unit, ModelItem source, string energyType, double[] kWh, double[] watt, double wattThreshold, double wattHourThreshold)
        {
            // Name is left unset; the tests expect the report to carry the model captions.
            return new ProducingUnitPowerData
            {
                ProducingUnit = unit,
                PowerSource = source.Id,
                EnergyType = energyType,
                KiloWattHourValues = Values(kWh),
                WattValues = Values(watt),
                WattThreshold = wattThreshold,
                WattHourThreshold = wattHourThreshold,
            };
        }

        /// <summary>
        /// Pairs of minutes after Start and values.
        /// </summary>
        private static List<DataLogValue> Values(double[] pairs)
        {
            // Pairs are read two at a time, so {0, 1, 30, 2} gives 1 at Start and 2 thirty minutes
            // later. An odd last element is dropped.
            return Enumerable.Range(0, pairs.Length / 2).Select(i => new DataLogValue(Start.AddMinutes(pairs[2 * i]), pairs[2 * i + 1])).ToList();
        }

        private static void AssertFigures(ProducingUnitPowerData item, double kWh, double cost, double co2e, double maxWatt)
        {
            Assert.Equal(kWh, item.TotalkWh, 6);
            Assert.Equal(cost, item.TotalCost, 6);
            Assert.Equal(co2e, item.TotalCO2e, 6);
            Assert.Equal(maxWatt, item.MaxWatt, 6);
        }

        private static void AssertWaste(ProducingUnitPowerData source, double kWh, double cost, double co2e)
        {
            Assert.Equal(kWh, source.WasteTotalkWh, 6);
            Assert.Equal(cost, source.WasteTotalCost, 6);
            Assert.Equal(co2e, source.WasteTotalCO2e, 6);
        }
    }
}
