// Replacement for the maker's MelviRix.LibPQAnalyzerProxy, the proxy of a native analyzer library
// that can't be had: a second-order Butterworth low-pass and a zero-crossing frequency counter,
// written here in C#.
using System;
using System.Linq;

namespace MelviRix.LibPQAnalyzerProxy
{
    public enum IIR_FILTER_TYPE : ushort
    {
        IIR_FILTER_LOWPASS = 0
    }

    /// <summary>
    /// The filter state of one channel, kept between calls.
    /// </summary>
    public class FilterConnectInfo
    {
        public int depth;
        public double[][] w;
        public double[][] x;
    }

    public static class PQAnalyzerProxy
    {
        /// <summary>
        /// Low-pass filters dataNum samples into outData. The state lives in x0 (the last two inputs)
        /// and w0 (the last two outputs), so consecutive blocks filter as one. Low-pass is the only
        /// type: filterType, cutOffHigh, w1 and x1 are not used.
        /// </summary>
        public static void IirFilter(double[] inData, int dataNum, int sampleRate, ushort filterType, uint cutOff, uint cutOffHigh,
            double[] outData, double[] w0, double[] w1, double[] x0, double[] x1)
        {
            // Bilinear transform of the analog second-order Butterworth section.
            double k = Math.Tan(Math.PI * cutOff / sampleRate);
            double norm = 1.0 / (1.0 + Math.Sqrt(2.0) * k + k * k);
            double b0 = k * k * norm;
            double a1 = 2.0 * (k * k - 1.0) * norm;
            double a2 = (1.0 - Math.Sqrt(2.0) * k + k * k) * norm;
            for (int i = 0; i < dataNum; i++)
            {
                double y = b0 * (inData[i] + 2.0 * x0[0] + x0[1]) - a1 * w0[0] - a2 * w0[1];
                x0[1] = x0[0];
                x0[0] = inData[i];
                w0[1] = w0[0];
                w0[0] = y;
                outData[i] = y;
            }
        }

        /// <summary>
        /// Finds the zero crossings of the first dataNum samples, as sample indexes, into zeroPoints
        /// (never past its end). A crossing counts once the signal has passed 1 % of range on the
        /// other side, so noise at zero is not counted. freq comes from the whole cycles between the
        /// first and the last crossing of the same edge, NaN with fewer than three crossings.
        /// freqStatus is 1 when the first crossing rises, 2 when it falls, 0 without crossings.
        /// isFirstZero changes nothing here.
        /// </summary>
        public static void CalcFreq(bool isFirstZero, bool isDcOff, double range, uint sampRate, double[] data, uint dataNum,
            long[] zeroPoints, ref double freq, ref int zeroCnt, ref ushort freqStatus)
        {
            int sampleCnt = (int)Math.Min(dataNum, (uint)data.Length);
            double offset = isDcOff && sampleCnt > 0 ? data.Take(sampleCnt).Average() : 0.0;
            double band = Math.Abs(range) * 0.01;
            // -1 below the band, 1 above it, 0 before the signal has left it once.
            int side = 0;
            long lastSignChange = 0;
            zeroCnt = 0;
            freqStatus = 0;
            for (int i = 0; i < sampleCnt; i++)
            {
                double val = data[i] - offset;
                if (i > 0 && (data[i - 1] - offset < 0) != (val < 0))
                {
                    lastSignChange = i;
                }
                int now = val > band ? 1 : (val < -band ? -1 : 0);
                if (now == 0 || now == side)
                {
                    continue;
                }
                if (side != 0 && zeroCnt < zeroPoints.Length)
                {
                    if (zeroCnt == 0)
                    {
                        freqStatus = (ushort)(now > 0 ? 1 : 2);
                    }
                    zeroPoints[zeroCnt++] = lastSignChange;
                }
                side = now;
            }
            int cycles = (zeroCnt - 1) / 2;
            freq = cycles > 0 ? cycles * (double)sampRate / (zeroPoints[2 * cycles] - zeroPoints[0]) : double.NaN;
        }
    }
}
