// Stops are kept in memory here, in StopItems, filled by the program, in place of the server's
// stop records.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALNEVIO.RSProduction.Data.Logic
{
    public class RSStopItem
    {
        public static List<RSStopItem> StopItems { get; } = new List<RSStopItem>();

        /// <summary>
        /// The producing unit the stop belongs to.
        /// </summary>
        public object Item { get; set; }

        public DateTime IntervalStart { get; set; }

        public DateTime IntervalEnd { get; set; }

        /// <summary>
        /// Minutes from IntervalStart to IntervalEnd.
        /// </summary>
        public double Duration
        {
            get { return (this.IntervalEnd - this.IntervalStart).TotalMinutes; }
        }

        public string StopReasonCaption { get; set; }

        public string StopReasonColor { get; set; }

        /// <summary>
        /// The item's stops that overlap start..end (no end: now), each cut to that interval. The
        /// number and the flags select nothing here.
        /// </summary>
        public static List<RSStopItem> GetRSStopItemsInIntervalList(object item, DateTime start, DateTime? end, int option, bool flag1, bool flag2, bool flag3, bool flag4, bool flag5)
        {
            DateTime intervalEnd = end ?? DateTime.Now;
            return StopItems
                .Where(x => x.Item == item && x.IntervalStart < intervalEnd && x.IntervalEnd > start)
                .Select(x => new RSStopItem
                {
                    Item = x.Item,
                    IntervalStart = x.IntervalStart > start ? x.IntervalStart : start,
                    IntervalEnd = x.IntervalEnd < intervalEnd ? x.IntervalEnd : intervalEnd,
                    StopReasonCaption = x.StopReasonCaption,
                    StopReasonColor = x.StopReasonColor
                })
                .ToList();
        }
    }
}
