/*
 * Builds a PowerData report in one Calculate call. Price and CO2e points are first laid on the
 * period grid as Deedle series and kept in fields. The readings are then processed twice, grouped
 * by unit and then by source, and stops come last. The helpers here build, sum, resample and
 * convert the series those steps use. Each call replaces the fields, so an instance holds one
 * calculation's state at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALNEVIO.RSProduction.Data.Dto.V2;
using ALNEVIO.RSProduction.Framework.DataLink;
using ALNEVIO.RSProduction.Framework.Infrastructure;
using Deedle;

namespace ALNEVIO.RSProduction.Data.Client.Model
{
    public partial class PowerCalculator
    {
        private readonly RSEnvironment environment;
        private readonly Log log;
        private PowerData data;
        private List<ProducingUnitPowerData> producingUnitPowerSourceData;
        /// <summary>
        /// Keyed by energy type like the input dictionaries; both are set in Calculate before
        /// either energy pass runs.
        /// </summary>
        private Dictionary<string, Series<DateTime, double>> priceSerie;
        private Dictionary<string, Series<DateTime, double>> co2efactorsSerie;

        public PowerCalculator(RSEnvironment environment, Log log)
        {
            this.environment = environment;
            this.log = log;
        }

        /// <summary>
        /// The units in powerSourceData must be the model's own ModelItem instances: a source
        /// finds its parent unit by reference.
        /// </summary>
        public PowerData Calculate(DateTime start, DateTime end, TimeSpan period, List<ProducingUnitPowerData> powerSourceData, Dictionary<string, List<DataLogValue>> prices, Dictionary<string, List<DataLogValue>> co2eFactors)
        {
            this.data = new PowerData();
            this.producingUnitPowerSourceData = new List<ProducingUnitPowerData>();
            this.priceSerie = this.CreateGridSeries(start, end, period, prices);
            this.co2efactorsSerie = this.CreateGridSeries(start, end, period, co2eFactors);

            // The first grouping puts every source row of one unit into one group; the second
            // groups by source Guid. An empty list gives no groups in either pass.
            this.CalculateAndPrepareEnergyData(start, end, period, powerSourceData.GroupBy(x => x.ProducingUnit.Id), true);
            this.CalculateAndPrepareEnergyData(start, end, period, powerSourceData.GroupBy(x => x.PowerSource), false);
            this.CalculateStopData(start, end);
            return this.data;
        }

        /// <summary>
        /// Lays each energy type's points on the period grid together with their own times; the
        /// grid slots in between stay missing, to be carried forward from the last point.
        /// </summary>
        private Dictionary<string, Series<DateTime, double>> CreateGridSeries(DateTime start, DateTime end, TimeSpan period, Dictionary<string, List<DataLogValue>> points)
        {
            // Example: 00:00 to 02:00 by 30 minutes gives 00:00, 00:30, 01:00 and 01:30. A price
            // point at 01:10 adds its own key, and Union drops point times already on the grid.
            IEnumerable<DateTime> grid = this.CreateEmptyList(start, end, period).Select(x => x.Time);
            return points.ToDictionary(
                x => x.Key,
                x => this.CreateTimeSerie(x.Value).Realign(grid.Union(x.Value.Select(y => y.Time)).OrderBy(y => y)));
        }

        private Series<DateTime, double> CreateTimeSerie(List<DataLogValue> values)
        {
            // Sorted so the series is ordered by time, which Deedle's realigning and resampling
            // need; OrderBy keeps equal times in input order.
            List<DataLogValue> ordered = values.OrderBy(x => x.Time).ToList();
            return new Series<DateTime, double>(ordered.Select(x => x.Time), ordered.Select(x => x.Value));
        }

        private List<DataLogValue> CreateEmptyList(DateTime start, DateTime end, TimeSpan period)
        {
            List<DataLogValue> values = new List<DataLogValue>();
            // End is exclusive and period must be positive, because a zero step never reaches end.
            // A start at or after end gives an empty list.
            for (DateTime time = start; time < end; time += period)
            {
                values.Add(new DataLogValue(time, 0.0));
            }

            return values;
        }

        private Series<DateTime, double> SumColumns(Frame<DateTime, int> frame)
        {
            // Deedle's Sum skips missing cells, so rows with gaps still sum their present values.
            return frame.Rows.Select(x => x.Value.As<double>().Sum());
        }

        private List<DataLogValue> ConvertToDataLogList(Series<DateTime, double> serie)
        {
            if (serie == null)
                return new List<DataLogValue>();
            return serie.Observations.Select(x => new DataLogValue(x.Key, x.Value)).ToList();
        }

        /// <summary>
        /// Sums the values of each period, keyed at the period's start, and lays the sums
        /// uniformly over the periods from the first to the last.
        /// </summary>
        private Series<DateTime, double> ResampleToTimePeriod(Series<DateTime, double> serie, TimeSpan period, Lookup lookup)
        {
            if (serie == null)
                return null;
            // Floors a time to a multiple of period counted from tick zero and keeps its Kind.
            // With a 60-minute period, 00:00 and 00:30 both map to 00:00, so 1 kWh and 2 kWh there
            // sum to 3.
            Func<DateTime, DateTime> periodStart = x => new DateTime(x.Ticks - x.Ticks % period.Ticks, x.Kind);
            // ResampleUniform adds every period between the first and last sums; lookup decides
            // what fills a period that has no sum of its own.
            return serie
                .ResampleEquivalence(periodStart, x => x.Sum())
                .ResampleUniform(x => x, x => x + period, lookup);
        }
    }
}
