/*
 * Tests the cycle window search on generated sine blocks at 100 kHz. Channel tests call
 * CalcFreqIns first and then CalcCycleInfo, because the window is built from the crossings that
 * the frequency step found. Element tests run whole blocks through SetSourseData. They check the
 * frequency, the start, end and harmonic-end numbers, the choice of synchronization source, the
 * fallbacks when no cycles are found, and that copies share the frequency history but not the
 * start points.
 */
using System;
using System.Collections.Generic;
using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    public class CycleWindowTests
    {
        /// <summary>
        /// Builds one element block from a 50 Hz voltage (325 peak, phase 0.3) and current (10
        /// peak, phase -0.2), both generated from startNo on.
        /// </summary>
        private static ElementDataSourse SetBlock(ElementDataSourse last, long startNo, int dataNum, ProjectElementSetting element, AnalyzeParam param)
        {
            ElementDataSourse source = new ElementDataSourse();
            // A null last marks the first block; 0.00001 s between samples is 100 kHz.
            source.SetSourseData(last == null, startNo, dataNum, last,
                Signals.Sine(50.0, 325.0, 0.3, startNo, dataNum), Signals.Sine(50.0, 10.0, -0.2, startNo, dataNum),
                element, param, 0.00001);
            return source;
        }

        /// <summary>
        /// Runs only the frequency step, with 600 as the range and the given filter cutoff, so each
        /// test can call CalcCycleInfo itself.
        /// </summary>
        private static ChannelDataSourse Channel(List<double> data, int cutOff = 0)
        {
            ChannelDataSourse channel = new ChannelDataSourse { FreqCutoff = cutOff };
            channel.CalcFreqIns(false, 600.0, cutOff, 100000, data);
            return channel;
        }

        [Fact]
        public void SetSourseDataOnConsecutiveBlocksFindsFiftyHertzAndAWindowInsideEachBlock()
        {
            ProjectElementSetting element = new ProjectElementSetting { EleNo = 1, Synchronization = 1 };
            element.SetRealRange(600, 20);
            AnalyzeParam param = new AnalyzeParam { IecFreqMode = IECFreqModes.Freq50Hz, IsIECMode = true, AnalyzeInterval = 200 };

            // 30000 samples are 0.3 s, 15 cycles, so a 20000-sample window fits with room for the
            // start to move.
            ElementDataSourse first = SetBlock(null, 0, 30000, element, param);
            // The second block passes the first as last, so it must carry on the first block's
            // history.
            ElementDataSourse second = SetBlock(first, 30000, 30000, element, param);

            foreach (ElementDataSourse block in new[] { first, second })
            {
                Assert.InRange(block.UDataSourse.Freq, 49.99, 50.01);
                Assert.InRange(block.IDataSourse.Freq, 49.99, 50.01);
                // The window must start at or after the block's first data number, and before its
                // end.
                Assert.InRange(block.StartDataNo, block.AnalyzeStartDataNo, block.EndDataNo - 1);
                // Ten cycles of 2000 samples in IEC mode at 50 Hz.
                Assert.Equal(20000, block.EndDataNo - block.StartDataNo + 1);
                // The window must end inside the block that runs from AnalyzeStartDataNo for 30000
                // samples.
                Assert.True(block.EndDataNo < block.AnalyzeStartDataNo + 30000);
                // In IEC mode the harmonic window is the cycle window itself.
                Assert.Equal(block.EndDataNo, block.HarmEndNo);
                Assert.InRange(block.PeriodWaveData.MidZeroPointNo, block.StartDataNo, block.EndDataNo);
            }
            // The second block continues the first one's frequency history.
            Assert.Same(first.UDataSourse.FreqHis, second.UDataSourse.FreqHis);
        }

        [Fact]
        public void SetSourseDataFollowsTheSynchronizationSource()
        {
            AnalyzeParam param = new AnalyzeParam { IecFreqMode = IECFreqModes.Freq50Hz, IsIECMode = false, AnalyzeInterval = 1000 };
            // Synchronization 2 is I1, the element's own current, whose phase differs from U1's,
            // so the two start numbers must differ.
            ElementDataSourse ownI = SetBlock(null, 60000, 30000, new ProjectElementSetting { EleNo = 1, Synchronization = 2 }, param);
            // Synchronization 3 is U2, which belongs to another element.
            ElementDataSourse onU2 = SetBlock(null, 60000, 30000, new ProjectElementSetting { EleNo = 1, Synchronization = 3 }, param);
            ElementDataSourse element2 = SetBlock(null, 60000, 30000, new ProjectElementSetting { EleNo = 2, Synchronization = 3 }, param);

            Assert.Equal(ownI.IDataSourse.StartDataNo, ownI.StartDataNo);
            Assert.NotEqual(ownI.UDataSourse.StartDataNo, ownI.StartDataNo);
            Assert.Equal(ownI.IDataSourse.HarmEndNo, ownI.HarmEndNo);
            // Zero points are relative to the block, so the block start 60000 is added to the
            // middle crossing.
            Assert.Equal(60000 + ownI.IDataSourse.ZeroPoints[ownI.IDataSourse.ZeroPointsCnt / 2], ownI.PeriodWaveData.MidZeroPointNo);

            // U2 belongs to element 2: element 1 is left to the caller, and its middle crossing is its own U's.
            Assert.Equal(0L, onU2.EndDataNo);
            Assert.Equal(60000 + onU2.UDataSourse.ZeroPoints[onU2.UDataSourse.ZeroPointsCnt / 2], onU2.PeriodWaveData.MidZeroPointNo);
            Assert.Equal(element2.UDataSourse.StartDataNo, element2.StartDataNo);
            // Copying the other element's U start, end and harmonic end is left to the caller.
            onU2.SetSynchronization(element2.UDataSourse);
            onU2.SetHarmSynchronization(element2.UDataSourse);
            Assert.Equal(new[] { element2.StartDataNo, element2.EndDataNo, element2.HarmEndNo }, new[] { onU2.StartDataNo, onU2.EndDataNo, onU2.HarmEndNo });
            Assert.Equal(element2.PLLFreq, onU2.PLLFreq);

            // The copy must get its own StartPoints array, so the write below may not reach the
            // original.
            ElementDataSourse copy = element2.Copy();
            copy.StartPoints[0] = -1;
            Assert.NotEqual(-1, element2.StartPoints[0]);
            Assert.Equal(element2.EndDataNo, copy.EndDataNo);
        }

        [Theory]
        [InlineData(0.3, 0)]
        [InlineData(Math.PI - 0.01, 500)]
        public void CyclesStartOnRisingCrossingsShiftedBackByTheFilterDelay(double phase, int cutOff)
        {
            // With phase π - 0.01 the block starts just before a falling crossing, so the first
            // cycle must still start on a rising one.
            List<double> data = Signals.Sine(50.0, 325.0, phase, 0, 30000);
            ChannelDataSourse channel = Channel(data, cutOff);
            channel.CalcCycleInfo(IECFreqModes.Freq50Hz, 1000, false, 1000, 30000);
            // Adding the filter delay back onto the stored start point gives the raw rising
            // crossing; with a 500 Hz cutoff at 50 Hz that delay is 103 samples.
            long firstRising = channel.StartPoints[0] + CommonFunc.PhiBack5(100000, 50.0, cutOff);

            Assert.Equal(50.0, channel.FreqIns, 6);
            Assert.True(data[(int)firstRising - 1] < 0 && data[(int)firstRising] >= 0);
            // One cycle of 50 Hz at 100 kHz is 2000 samples.
            Assert.Equal(2000, channel.StartPoints[1] - channel.StartPoints[0]);
            // The second CalcCycleInfo argument, 1000, is the block's first data number and
            // offsets every stored point.
            Assert.Equal(1000 + channel.StartPoints[0], channel.StartDataNo);
            // The window ends one sample before the last start point.
            Assert.Equal(1000 + channel.StartPoints[channel.StartPointsCnt - 1] - 1, channel.EndDataNo);
            // Ten cycles give the harmonic window at 50 Hz.
            Assert.Equal(1000 + channel.StartPoints[10] - 1, channel.HarmEndNo);
        }

        [Theory]
        [InlineData(50.0, IECFreqModes.Freq50Hz, true)]
        [InlineData(60.0, IECFreqModes.Freq60Hz, true)]
        [InlineData(50.0, IECFreqModes.Freq50Hz60Hz, true)]
        [InlineData(60.0, IECFreqModes.Freq50Hz60Hz, true)]
        [InlineData(60.0, IECFreqModes.Freq50Hz, false)]
        [InlineData(50.0, IECFreqModes.Freq60Hz, false)]
        public void IecWindowIsTenOrTwelveCyclesOrFallsBackToAFixedSpan(double freq, IECFreqModes mode, bool inBand)
        {
            ChannelDataSourse channel = Channel(Signals.Sine(freq, 325.0, 0.0, 0, 30000));
            // Here the interval is 200 ms in IEC mode and the block starts at 5000.
            channel.CalcCycleInfo(mode, 5000, true, 200, 30000);

            if (inBand)
            {
                // 10 cycles at 50 Hz and 12 at 60 Hz both last 0.2 s.
                Assert.InRange(channel.EndDataNo - channel.StartDataNo + 1, 19999, 20001);
                Assert.Equal(channel.EndDataNo, channel.HarmEndNo);
            }
            else
            {
                // A mode that does not match the signal gives no cycles, so the window falls back
                // to 20005 samples and has no harmonic window.
                Assert.Equal(channel.StartDataNo + 20004, channel.EndDataNo);
                Assert.Equal(0L, channel.HarmEndNo);
            }
        }

        [Fact]
        public void WithoutCyclesTheWindowFallsBackAndShortIntervalsGetNoHarmonicWindow()
        {
            // Zero amplitude with offset 5 gives a flat signal with no crossings.
            ChannelDataSourse normal = Channel(Signals.Sine(50.0, 0.0, 0.0, 0, 30000, offset: 5.0));
            normal.CalcCycleInfo(IECFreqModes.Freq50Hz, 1000, false, 1000, 30000);
            ChannelDataSourse iec = Channel(Signals.Sine(50.0, 0.0, 0.0, 0, 30000, offset: 5.0));
            iec.CalcCycleInfo(IECFreqModes.Freq50Hz, 1000, true, 1000, 30000);
            ChannelDataSourse shortInterval = Channel(Signals.Sine(50.0, 325.0, 0.0, 0, 30000));
            shortInterval.CalcCycleInfo(IECFreqModes.Freq50Hz, 1000, false, 200, 30000);

            Assert.True(double.IsNaN(normal.Freq));
            // Without cycles, normal mode falls back to 30000 samples starting at 1010.
            Assert.Equal(new[] { 1010L, 31009L, 0L }, new[] { normal.StartDataNo, normal.EndDataNo, normal.HarmEndNo });
            // IEC mode falls back to 20000 samples starting at 1005.
            Assert.Equal(new[] { 1005L, 21004L, 0L }, new[] { iec.StartDataNo, iec.EndDataNo, iec.HarmEndNo });
            // A 200 ms interval in normal mode leaves no harmonic window even though cycles are
            // found.
            Assert.Equal(0L, shortInterval.HarmEndNo);

            // A dropout, or a block whose three crossings start falling, keeps no cycle of the block before.
            foreach (List<double> block in new[] { Signals.Sine(50.0, 0.0, 0.0, 0, 30000, offset: 5.0), Signals.Sine(50.0, 325.0, 0.3, 0, 3400) })
            {
                ChannelDataSourse last = Channel(Signals.Sine(50.0, 325.0, 0.0, 0, 30000));
                last.CalcCycleInfo(IECFreqModes.Freq50Hz, 1000, true, 1000, 30000);
                // The copy starts out holding the previous block's cycles before it gets the new
                // data.
                ChannelDataSourse next = last.Copy();
                next.CalcFreqIns(false, 600.0, 0, 100000, block);
                next.CalcCycleInfo(IECFreqModes.Freq50Hz, 1000, true, 1000, 30000);
                // No start points remain, and the same fallback as a block that never had cycles
                // is expected.
                Assert.Equal(new[] { 0, 1005L, 21004L, 0L }, new[] { next.StartPointsCnt, next.StartDataNo, next.EndDataNo, next.HarmEndNo });
            }
        }

        [Fact]
        public void EveryCrossingOfALongFastBlockIsKeptAndCopied()
        {
            // 1 kHz over 2 s: 3999 crossings from the first rising one at sample 96, more than a new
            // channel's arrays hold.
            ChannelDataSourse channel = Channel(Signals.Sine(1000.0, 325.0, 0.3, 0, 200000)).Copy();
            // Block start 0 makes the data numbers equal the sample indexes.
            channel.CalcCycleInfo(IECFreqModes.Freq50Hz, 0, false, 1000, 200000);

            // One cycle is 100 samples: 96 + 2 * 1999 * 50 = 199996 for the 3999th crossing.
            Assert.Equal(3999, channel.ZeroPointsCnt);
            Assert.Equal(199996L, channel.ZeroPoints[3998]);
            // The 2000 rising crossings are the even ones; the window ends one sample before the
            // last, at 199995.
            Assert.Equal(new[] { 2000L, 199995L }, new[] { (long)channel.StartPointsCnt, channel.EndDataNo });
            Assert.Equal(channel.StartPoints, channel.Copy().StartPoints);
        }

        [Fact]
        public void FreqAveragesTheHistoryThatCopiesShare()
        {
            ChannelDataSourse channel = Channel(Signals.Sine(50.0, 325.0, 0.0, 0, 30000));
            // The copy shares the history, so the 60 Hz block below is averaged into the
            // original's Freq.
            ChannelDataSourse copy = channel.Copy();
            copy.CalcFreqIns(false, 600.0, 0, 100000, Signals.Sine(60.0, 325.0, 0.0, 0, 30000));

            // (50 + 60) / 2 = 55, compared to one decimal.
            Assert.Equal(55.0, channel.Freq, 1);
        }

        [Theory]
        [InlineData(100000, 50.0, 0.0, 0)]
        [InlineData(100000, 50.0, 500.0, 103)]
        [InlineData(100000, 500.0, 50.0, 240)]
        [InlineData(1000, 100.0, 100.0, 6)]
        [InlineData(100000, 50.0, 2000.0, 21)]
        [InlineData(100000, 2000.0, 2000.0, 25)]
        [InlineData(100000, 50.0, 7000.0, 0)]
        [InlineData(100000, 0.0, 500.0, 0)]
        public void PhiBack5GivesTheFilterDelayInSamples(int sampleRate, double w, double wn, int expected)
        {
            // Rows with zero cutoff, zero signal frequency or a 7000 Hz cutoff give no delay.
            Assert.Equal(expected, CommonFunc.PhiBack5(sampleRate, w, wn));
        }
    }
}
