/*
 * Turns grouped power readings into energy, cost and CO2e figures, and then into the waste caused
 * by stops. CalculateAndPrepareEnergyData runs in one of two modes. In producing-unit mode it adds
 * one entry per group to data.ProducingUnitData. In power-source mode it builds one entry per
 * source, finds the producing-unit entry with the same ProducingUnit, merges the source into it,
 * fills plant totals and keeps the source in producingUnitPowerSourceData. CalculateStopData reads
 * only that list, so it needs a power-source pass first. Price and CO2e factor series, data and
 * the source list are instance state shared by both methods.
 */
using ALNEVIO.RSProduction.Data.Dto.V2;
using ALNEVIO.RSProduction.Data.Logic;
using ALNEVIO.RSProduction.Framework.Infrastructure;
using ALNEVIO.RSProduction.Framework.UI.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Deedle;
using ALNEVIO.RSProduction.Framework.DataLink;
using System.Windows;

namespace ALNEVIO.RSProduction.Data.Client.Model
{
    public partial class PowerCalculator : IPowerCalculator
    {
        private void CalculateAndPrepareEnergyData(DateTime start, DateTime end, TimeSpan period, IEnumerable<IGrouping<Guid, ProducingUnitPowerData>> producingUnits, bool isProducingUnit)
        {
            // Running plant totals across all groups. The two series stay null until the first
            // group is handled.
            double totalCost = 0.0;
            double totalCo2e = 0.0;
            double totalKwh = 0.0;
            double totalWattHourThreshold = 0.0;
            double totalWattThreshold = 0.0;
            Deedle.Series<DateTime, double> totalSerie = null;
            Deedle.Series<DateTime, double> totalWattSerie = null;

            foreach (var producingUnitData in producingUnits)
            {
                //wh
                var serieKwh = new List<Deedle.Series<DateTime, double>>();
                var serieWatt = new List<Deedle.Series<DateTime, double>>();

                // Fix to ensure the series have at least 1 value (delta 0)
                serieKwh.Add(CreateTimeSerie(CreateEmptyList(start, end, period)));
                serieWatt.Add(CreateTimeSerie(CreateEmptyList(start, end, period)));

                // Thresholds are summed only over entries that actually have readings of that
                // kind.
                double producingUnitWattHourThreshold = 0.0;
                double producingUnitWattThreshold = 0.0;
                foreach (var data in producingUnitData)
                {
                    // An entry with no kWh readings adds neither a column nor its watt-hour
                    // threshold.
                    if (data.KiloWattHourValues.Count > 0)
                    {
                        serieKwh.Add(CreateTimeSerie(data.KiloWattHourValues));
                        producingUnitWattHourThreshold += data.WattHourThreshold;
                    }

                    if (data.WattValues.Count > 0)
                    {
                        serieWatt.Add(CreateTimeSerie(data.WattValues));
                        producingUnitWattThreshold += data.WattThreshold;
                    }
                }
                // FromColumns lines the columns up on their time keys, and FillMissing(0.0) turns
                // each gap into zero. For example, columns holding 1.5 and nothing at 10:00 give
                // 1.5 and 0, so a reading missing at one time adds nothing to the sum there.
                var kwh = Frame.FromColumns(serieKwh).FillMissing(0.0);
                var watt = Frame.FromColumns(serieWatt).FillMissing(0.0);

                // kwhSerie and wattSerie are the single per-time series that SumColumns builds
                // from these frames. The rest of the method uses only these two.
                var kwhSerie = SumColumns(kwh);
                var wattSerie = SumColumns(watt);
                // Empty defaults, kept when the price or factor step throws, so the group still
                // gets its kWh and watt figures.
                var kwhAndPrice = Deedle.Frame.CreateEmpty<DateTime, int>();
                var costColumn = new Series<DateTime, double>(new DateTime[] { }, new double[] { });


                var kwhAndCo2e = Deedle.Frame.CreateEmpty<DateTime, int>();
                var co2Column = new Series<DateTime, double>(new DateTime[] { }, new double[] { });
                try
                {
                    // The price series is picked by the energy type of the group's first entry. It
                    // is forward-filled, so a missing price takes the last known one. After
                    // alignment, a kWh time with no price key gets price 0.
                    kwhAndPrice = Frame.FromColumns(new List<Series<DateTime, double>>()
                    {
                         kwhSerie,
                         priceSerie[producingUnitData.First().EnergyType].FillMissing(Direction.Forward)
                    }).FillMissing(0.0);

                    // Column 0 is kWh and column 1 is price, in list order. For example, 3 kWh at
                    // price 2.0 gives cost 6 at that time.
                    costColumn = kwhAndPrice.GetColumn<double>(0) * kwhAndPrice.GetColumn<double>(1);
                }
                catch (Exception e)
                {
                    // Any failure here, for instance an energy type with no price series, is
                    // logged and not rethrown.
                    log.UnhandledException(e, nameof(CalculateAndPrepareEnergyData));
                }
                try
                {
                    // Same steps as the cost block, using the CO2e factor series for the same
                    // energy type.
                    kwhAndCo2e = Frame.FromColumns(new List<Series<DateTime, double>>()
                    {
                         kwhSerie,
                         co2efactorsSerie[producingUnitData.First().EnergyType].FillMissing(Direction.Forward)
                    }).FillMissing(0.0);

                    co2Column = kwhAndCo2e.GetColumn<double>(0) * kwhAndCo2e.GetColumn<double>(1);
                }
                catch (Exception e)
                {
                    log.UnhandledException(e, nameof(CalculateAndPrepareEnergyData));
                }

                

                // Set in both modes: the unit, the hourly kWh, the two thresholds and the peak
                // watt rounded to two decimals.
                var subUnit = new ProducingUnitPowerData
                {
                    ProducingUnit = producingUnitData.First().ProducingUnit,
                    KiloWattHourValuesPerHour = ConvertToDataLogList(this
                        .ResampleToTimePeriod(kwhSerie, TimeSpan.FromHours(1), Lookup.Exact)),
                    WattHourThreshold = producingUnitWattHourThreshold,
                    WattThreshold = producingUnitWattThreshold,
                    MaxWatt = Math.Round(wattSerie.Max(), 2),

                };

                // Power-source mode: the group key is the power source id, whose caption comes
                // from the environment model.
                if (!isProducingUnit)
                {
                    subUnit.KiloWattHourValues = ConvertToDataLogList(kwhSerie);
                    subUnit.WattValues = ConvertToDataLogList(wattSerie);

                    // Totals are rounded before they are added to the parent and plant totals, so
                    // those totals are sums of rounded values. For example, 1.004 and 1.004 add up
                    // to 2.00.
                    subUnit.TotalkWh = Math.Round(kwhSerie.Sum(), 2);
                    subUnit.TotalCost = Math.Round(costColumn.Sum(), 2);
                    subUnit.TotalCO2e = Math.Round(co2Column.Sum(), 2);
                    subUnit.PowerSource = producingUnitData.Key;
                    subUnit.Name = environment.Model.GetItem(producingUnitData.Key).Caption;
                    subUnit.EnergyType = producingUnitData.First().EnergyType;

                    // The parent is the producing-unit entry already in data.ProducingUnitData
                    // with the same ProducingUnit.
                    var parent = data.ProducingUnitData.FirstOrDefault(x => x.ProducingUnit == producingUnitData.First().ProducingUnit);

                    parent?.PowerSources.Add(subUnit);

                    subUnit.Parent = parent;

                    parent.TotalCost += subUnit.TotalCost;
                    parent.TotalCO2e += subUnit.TotalCO2e;
                    parent.TotalkWh += subUnit.TotalkWh;

                    // Merging keeps only the parent's times, and adds this source's value where
                    // the same time exists. For example, parent {10:00: 5} with source {10:00: 2,
                    // 11:00: 3} gives {10:00: 7}.
                    if (parent.WattValues.Count() > 0)
                    {
                        List<DataLogValue> dataLogValues = new List<DataLogValue>();
                        foreach (var item in parent.WattValues)
                        {
                            if(wattSerie.ContainsKey(item.Time))
                                dataLogValues.Add(new DataLogValue(item.Time, item.Value + wattSerie[item.Time]));
                            else
                                dataLogValues.Add(new DataLogValue(item.Time, item.Value));
                        }
                    
                        parent.WattValues = dataLogValues;
                        // The parent peak is taken from the combined series, not by adding the
                        // sources' peaks.
                        parent.MaxWatt = Math.Round(parent.WattValues.Max(x => x.Value), 2);
                    }
                    else
                    {
                        // When the parent has no watt values yet, this source's list is copied in
                        // as it stands.
                        parent.WattValues.AddRange(subUnit.WattValues);
                    }

                    // The same merge as the watt values, here on kWh. The parent's MaxWatt is not
                    // touched.
                    if (parent.KiloWattHourValues.Count() > 0)
                    {
                        List<DataLogValue> dataLogValues = new List<DataLogValue>();
                        foreach (var item in parent.KiloWattHourValues)
                        {
                            if (kwhSerie.ContainsKey(item.Time))
                                dataLogValues.Add(new DataLogValue(item.Time, item.Value + kwhSerie[item.Time]));
                            else
                                dataLogValues.Add(new DataLogValue(item.Time, item.Value));
                        }

                        parent.KiloWattHourValues = dataLogValues;
                        
                    }
                    else
                    {
                        parent.KiloWattHourValues.AddRange(subUnit.KiloWattHourValues);
                    }

                    // Kept so CalculateStopData can later cut this source's kWh series by stop
                    // interval.
                    this.producingUnitPowerSourceData.Add(subUnit);
                }
                else
                {
                    // In producing-unit mode only the name is added. The totals are left for later
                    // power-source passes to accumulate.
                    subUnit.Name = subUnit.ProducingUnit.Caption;

                    

                    this.data.ProducingUnitData.Add(subUnit);
                }

                // These sums are written to data only in power-source mode, below.
                totalKwh += subUnit.TotalkWh;
                totalCost += subUnit.TotalCost;
                totalCo2e += subUnit.TotalCO2e;

                totalWattHourThreshold += subUnit.WattHourThreshold;
                totalWattThreshold += subUnit.WattThreshold;
                
                // Deedle addition lines the series up by key, like the multiplication in
                // CalculateStopData.
                if (totalSerie == null)
                    totalSerie = kwhSerie;
                else
                    totalSerie += kwhSerie;

                if (totalWattSerie == null)
                    totalWattSerie = wattSerie;
                else
                    totalWattSerie += wattSerie;
            }

            // Producing-unit mode only orders the unit list by caption and sets no plant totals.
            if (isProducingUnit)
            {
                data.ProducingUnitData = data.ProducingUnitData.OrderBy(x => x.ProducingUnit.Caption).ToList();
            }
            else
            {
                data.TotalWattHourValues = ConvertToDataLogList(totalSerie);
                
                data.TotalWattHourValuesPerHour = ConvertToDataLogList(this.ResampleToTimePeriod(totalSerie, TimeSpan.FromHours(1), Lookup.Exact));
                data.TotalWattValues = ConvertToDataLogList(totalWattSerie);
                data.TotalCO2e = totalCo2e;
                data.TotalCost = totalCost;
                data.WattHourThreshold = totalWattHourThreshold;
                data.WattThreshold = totalWattThreshold;
                data.TotalkWh = totalKwh;
                // totalWattSerie is still null when no group was given, and the peak is then 0.
                data.TotalMaxWatt = totalWattSerie == null ? 0 : Math.Round(totalWattSerie.Max(), 2);
            }


            
        }

        /// <summary>
        /// For each stored power source, every stop in the range is priced from the source's kWh
        /// readings inside that stop. The results are then grouped by stop reason per source and
        /// for the whole plant.
        /// </summary>
        private void CalculateStopData(DateTime startDate, DateTime endDate)
        {
            foreach (ProducingUnitPowerData producingUnitPowerDataSource in this.producingUnitPowerSourceData)
            {
                double wasteKwh = 0.0;
                double wasteCo2e = 0.0;
                double wasteCost = 0.0;
                List<RSStopItem> stopItemsInIntervalList = RSStopItem.GetRSStopItemsInIntervalList(producingUnitPowerDataSource.ProducingUnit, startDate, endDate, 0, false, true, false, false, false);
                List<StopDataItem> stopDataItemList = new List<StopDataItem>();
                // The kWh series is built once per source and then sliced for each stop.
                var unitKwhSerie = CreateTimeSerie(producingUnitPowerDataSource.KiloWattHourValues);
                foreach (RSStopItem rsStopItem in stopItemsInIntervalList)
                {
                    StopDataItem stopDataItem = new StopDataItem();
                    stopDataItem.Start = rsStopItem.IntervalStart;
                    stopDataItem.End = rsStopItem.IntervalEnd;
                    stopDataItem.Duration = rsStopItem.Duration;
                    stopDataItem.StopCodeColor = rsStopItem.StopReasonColor;
                    stopDataItem.StopCodeName = rsStopItem.StopReasonCaption;

                    // Only readings whose times fall in the stop interval are counted toward this
                    // stop.
                    var kwhSerie = unitKwhSerie.Between(rsStopItem.IntervalStart, rsStopItem.IntervalEnd);
                    double kwhSum = kwhSerie.Sum();
                    // Series multiplication lines up by key, so only times where both a factor and
                    // a reading exist are kept. The factors are carried forward first, as in the
                    // energy totals.
                    var emissonSerie = co2efactorsSerie[producingUnitPowerDataSource.EnergyType].FillMissing(Direction.Forward) * kwhSerie;
                    double emissionSum = emissonSerie.Sum();
                    var costSerie = priceSerie[producingUnitPowerDataSource.EnergyType].FillMissing(Direction.Forward) * kwhSerie;
                    double costSum = costSerie.Sum();

                    // A NaN sum is stored as 0, so one bad stop cannot turn the source's waste
                    // totals into NaN.
                    stopDataItem.kWh = double.IsNaN(kwhSum) ? 0.0 : kwhSum;
                    stopDataItem.Emisson = double.IsNaN(emissionSum) ? 0.0 : emissionSum;
                    stopDataItem.Cost = double.IsNaN(costSum) ? 0.0 : costSum;

                    // Source-level waste totals, taken from the per-stop values after the NaN
                    // check.
                    wasteKwh += stopDataItem.kWh;
                    wasteCo2e += stopDataItem.Emisson;
                    wasteCost += stopDataItem.Cost;

                    stopDataItemList.Add(stopDataItem);
                }
                producingUnitPowerDataSource.WasteTotalkWh = wasteKwh;
                producingUnitPowerDataSource.WasteTotalCost = wasteCost;
                producingUnitPowerDataSource.WasteTotalCO2e = wasteCo2e;
                // Stops are merged by reason caption, keeping the first stop's color and summing
                // the rest. For example, two "Setup" stops with 2 and 3 kWh become one 5 kWh
                // entry. The list is ordered by kWh, highest first.
                producingUnitPowerDataSource.StopData = stopDataItemList.GroupBy(x => x.StopCodeName).Select(x => new StopDataItem()
                {
                    StopCodeName = x.Key,
                    StopCodeColor = x.First().StopCodeColor,
                    kWh = x.Sum(y => y.kWh),
                    Cost = x.Sum(y => y.Cost),
                    Emisson = x.Sum(y => y.Emisson),
                    Duration = x.Sum(y => y.Duration)
                }).OrderByDescending(x => x.kWh).ToList();
            }
            // The plant totals by reason are built from the power-source entries, whose StopData
            // the loop above set.
            this.data.TotalStopData = this.producingUnitPowerSourceData.SelectMany(g => g.StopData).GroupBy(x => x.StopCodeName).Select(x => new StopDataItem()
            {
                StopCodeName = x.Key,
                StopCodeColor = x.First().StopCodeColor,
                kWh = x.Sum(y => y.kWh),
                Cost = x.Sum(y => y.Cost),
                Emisson = x.Sum(y => y.Emisson),
                Duration = x.Sum(y => y.Duration)
            }).OrderByDescending(x => x.kWh).ToList();
        }
    }

    
}
