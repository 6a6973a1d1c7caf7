using System;
using System.Collections.Generic;
using System.Linq;

namespace MelviRix.Power.Base.Tests
{
    internal static class Signals
    {
        /// <summary>
        /// Samples start to start + count - 1 of offset + amplitude * sin(2 pi freq t + phase).
        /// </summary>
        public static List<double> Sine(double freq, double amplitude, double phase, long start, int count, int sampleRate = 100000, double offset = 0.0)
        {
            return Enumerable.Range(0, count)
                .Select(i => offset + amplitude * Math.Sin(2 * Math.PI * freq * (start + i) / sampleRate + phase))
                .ToList();
        }
    }
}
