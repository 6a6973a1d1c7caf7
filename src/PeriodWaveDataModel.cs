/*
 * Plain data holder that pairs an element number with two lists of doubles and a long sample
 * number, with no behavior of its own.
 */
using System.Collections.Generic;

namespace MelviRix.Power.Base
{
    public class PeriodWaveDataModel
    {
        public int ElementNo { get; set; }
        public List<double> UList { get; set; }
        public List<double> IList { get; set; }
        public long MidZeroPointNo { get; set; }
    }
}
