/*
 * Drives the NULL calibration and the filter pipeline with StandInDataProvider data whose values
 * are known in advance, so every read can be checked against an exact or bounded number. Signals
 * are acquired into the provider, and NULLDataManager is set up on it and calibrated.
 * FilterDataModel is initialised on the same provider, pulls new samples with AppendData and
 * answers reads by absolute sample number for each filter stage and tag. Further tests cover
 * block-wise appends, removal of old data, concurrent reads and CommonFunc's channel average.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MelviRix.Data.Core;
using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    /// <summary>
    /// FilterDataModel and NULLDataManager are singletons, so every test that uses them is here, and
    /// the tests of one class never run in parallel.
    /// </summary>
    public class PipelineTests
    {
        /// <summary>
        /// Provides count samples of the two tags, numbered from 0.
        /// </summary>
        private static StandInDataProvider Provider(int count)
        {
            StandInDataProvider provider = new StandInDataProvider(0.00001, "1:U", "1:I");
            Acquire(provider, 0, count);
            return provider;
        }

        /// <summary>
        /// A 50 Hz voltage with a 5 kHz ripple, and a 50 Hz current.
        /// </summary>
        private static void Acquire(StandInDataProvider provider, long firstNo, int count)
        {
            // Both signals are computed from firstNo, so a later call continues the same waveforms
            // without a phase jump.
            List<double> ripple = Signals.Sine(5000.0, 20.0, 0.0, firstNo, count);
            provider.Acquire(0, Signals.Sine(50.0, 325.0, 0.0, firstNo, count).Select((u, i) => u + ripple[i]));
            provider.Acquire(1, Signals.Sine(50.0, 10.0, -0.5, firstNo, count));
        }

        [Fact]
        public void NullCalibrationAveragesGoodSamplesAndTheFilterSubtractsIt()
        {
            StandInDataProvider provider = new StandInDataProvider(0.00001, "1:U", "1:I");
            // Samples with a bad status are not counted, so a tag is ready after its millionth good one.
            provider.Acquire(0, Enumerable.Repeat(9999.0, 10), DataStatus.OverRange_2);
            // 1,000,000 samples at the 100000 per second rate of Signals.Sine make 500 whole 50 Hz
            // cycles of 2000 samples each. The sine part therefore averages out and only the 0.25
            // offset remains.
            provider.Acquire(0, Signals.Sine(50.0, 325.0, 0.0, 0, 1000000, offset: 0.25));
            provider.Acquire(0, Enumerable.Repeat(0.25, 100));
            // 1,000,110 is the same total as tag 0 holds: 10 + 1,000,000 + 100.
            provider.Acquire(1, Enumerable.Repeat(-0.5, 1000110));
            NULLDataManager manager = NULLDataManager.Instance;
            manager.Setup(provider);

            // PreparNULLData computes the averages and SetNull(true) turns them on. The finally
            // block turns them off so later tests see the singleton without subtraction.
            manager.PreparNULLData();
            manager.SetNull(true);
            try
            {
                Assert.True(manager.GetNull());
                Assert.True(manager.IsReady);
                Assert.Equal(0.25, manager.NullData[0], 9);
                Assert.Equal(-0.5, manager.NullData[1], 9);

                FilterDataModel filter = FilterDataModel.Instance;
                filter.Init(provider, new List<int> { 0 }, new List<int> { 0 }, new List<int> { 0 });
                filter.AppendData();
                // Tag 1 is a constant -0.5, so once its null value is subtracted each sample reads
                // 0.
                Assert.Equal(0.0, filter.GetCalcData(FilterType.Line, 1, 1000000), 9);
                // Sample 510 is sine sample 500 after the ten bad ones. 2π·50·500/100000 is π/2,
                // which gives 325 + 0.25, and subtracting the 0.25 null value leaves 325.
                Assert.Equal(325.0, filter.GetCalcData(FilterType.Harm, 0, 510), 9);

                // A new device that has acquired fewer samples than the last one is calibrated from its start.
                StandInDataProvider other = new StandInDataProvider(0.00001, "2:U");
                other.Acquire(0, Enumerable.Repeat(2.0, 1000050));
                manager.Setup(other);
                manager.PreparNULLData();
                Assert.True(manager.IsReady);
                Assert.Equal(2.0, manager.NullData[0], 9);
            }
            finally
            {
                manager.SetNull(false);
            }
        }

        [Fact]
        public void FilterPipelineFiltersBlocksAsOneStreamAndKeepsAbsoluteNumbers()
        {
            FilterDataModel filter = FilterDataModel.Instance;
            StandInDataProvider whole = Provider(40000);
            // The 500 in the second list is the cutoff reported below, and filtering all 40000
            // samples at once gives the reference result.
            filter.Init(whole, new List<int> { 0 }, new List<int> { 500 }, new List<int> { 0 });
            filter.AppendData();
            List<double> oneBlock = filter.GetCalcDataList(FilterType.Freq, 0, 0, 40000);

            StandInDataProvider provider = Provider(15000);
            filter.Init(provider, new List<int> { 0 }, new List<int> { 500 }, new List<int> { 0 });
            filter.AppendData();
            // The second block continues at sample 15000. The extra AppendData finds nothing new,
            // so DataNum stays at 40000.
            Acquire(provider, 15000, 25000);
            filter.AppendData();
            filter.AppendData();

            Assert.Equal(40000, filter.DataNum);
            // Equal lists show the filter state carries across block boundaries.
            Assert.Equal(oneBlock, filter.GetCalcDataList(FilterType.Freq, 0, 0, 40000));
            Assert.Equal(500.0, filter.GetCutoff(FilterType.Freq, 1));
            // The 500 Hz low-pass takes the 5 kHz ripple out; the unfiltered stage keeps it.
            double[] raw = Signals.Sine(50.0, 325.0, 0.0, 0, 40000).ToArray();
            // Samples 20000 to 21999 are one whole 50 Hz cycle well after the start. Over that
            // cycle the Harm stage still differs from the pure 325 sine by about the ripple's
            // amplitude of 20.
            Assert.InRange(Enumerable.Range(20000, 2000).Max(i => Math.Abs(filter.GetCalcData(FilterType.Harm, 0, i) - raw[i])), 19.0, 21.0);
            // The Freq stage's peak over the same cycle stays between 300 and 330.
            Assert.InRange(Enumerable.Range(20000, 2000).Select(i => filter.GetCalcData(FilterType.Freq, 0, i)).Max(), 300.0, 330.0);

            double kept = filter.GetCalcData(FilterType.Line, 1, 30000);
            // Removing everything before 25000 does not renumber anything, so sample 30000 reads
            // the same value afterwards.
            filter.RemoveOldData(25000);
            Assert.Equal(kept, filter.GetCalcData(FilterType.Line, 1, 30000));
            // A range running past the newest sample, 39999, is cut short to the 10 samples that
            // exist. A range starting at 40000 is empty, and a single read there gives NaN.
            Assert.Equal(10, filter.GetCalcDataList(FilterType.Line, 0, 39990, 20).Count);
            Assert.Empty(filter.GetCalcDataList(FilterType.Line, 0, 40000, 20));
            Assert.True(double.IsNaN(filter.GetCalcData(FilterType.Line, 0, 40000)));
        }

        [Fact]
        public void ReadsWhileAnotherThreadAppendsAndRemovesGetTheSampleOfTheirNumber()
        {
            FilterDataModel filter = FilterDataModel.Instance;
            StandInDataProvider provider = new StandInDataProvider(0.00001, "1:U", "1:I");
            filter.Init(provider, new List<int> { 0 }, new List<int> { 0 }, new List<int> { 0 });
            // The samples are their own numbers, and the last 20 blocks are kept.
            Task acquisition = Task.Run(() =>
            {
                for (int no = 0; no < 300000; no += 1000)
                {
                    provider.Acquire(0, Enumerable.Range(no, 1000).Select(i => (double)i));
                    provider.Acquire(1, Enumerable.Range(no, 1000).Select(i => (double)i));
                    filter.AppendData();
                    // Math.Max keeps the removal point at 0 for the first 20 blocks.
                    filter.RemoveOldData(Math.Max(0, no - 20000));
                }
            });
            while (!acquisition.IsCompleted)
            {
                // This is the newest sample number, or -1 before the first append, which the catch
                // filter allows for.
                long no = filter.NextNo - 1;
                try
                {
                    Assert.Equal(no, filter.GetCalcData(FilterType.Line, 0, no));
                    Assert.Equal(new List<double> { no }, filter.GetCalcDataList(FilterType.Harm, 1, no, 1));
                }
                catch (ArgumentOutOfRangeException) when (no < 0 || filter.OriginNo > no)
                {
                    // The sample was removed before this thread got to read it.
                }
            }
            // Wait rethrows any exception from the acquisition task, so a failure there fails the
            // test.
            acquisition.Wait();
        }

        [Fact]
        public void TestModeFiltersARampOnTwoTagsAndSaveCsvWritesIt()
        {
            FilterDataModel filter = FilterDataModel.Instance;
            // InitTest needs no provider. AppendDataTest feeds both tags a ramp whose values equal
            // their sample numbers, and the zero settings leave those values unchanged.
            filter.InitTest(new List<int> { 0 }, new List<int> { 0 }, new List<int> { 0 });
            filter.AppendDataTest(100);
            filter.AppendDataTest(150);

            Assert.Equal(new[] { 140.0, 141.0, 142.0 }, filter.GetCalcDataList(FilterType.Harm, 1, 140, 3));
            Assert.Equal(149.0, filter.GetCalcData(FilterType.Freq, 0, 149));

            // The random directory does not exist beforehand, so SaveCSV has to create it. It is
            // deleted with its file afterwards.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "ramp.csv");
            FilterDataModel.SaveCSV(filter.GetCalcDataList(FilterType.Line, 0, 0, 3).ToArray(), path);
            // One value per line, with whole numbers written without a decimal point.
            Assert.Equal(new[] { "0", "1", "2" }, File.ReadAllLines(path));
            Directory.Delete(Path.GetDirectoryName(path), true);
        }

        [Fact]
        public void ChannelAverageTakesOnlyGoodSamplesOfTheNamedTag()
        {
            StandInDataProvider provider = new StandInDataProvider(0.00001, "1:U", "1:I");
            provider.Acquire(0, Enumerable.Repeat(230.0, 20));
            // Tag 1 holds 1, 2, 3, an over-range 100 and 6, numbered 0 to 4.
            provider.Acquire(1, new[] { 1.0, 2.0, 3.0 });
            provider.Acquire(1, new[] { 100.0 }, DataStatus.OverRange_2);
            provider.Acquire(1, new[] { 6.0 });

            Assert.Equal(1, CommonFunc.GetTagIndex(provider, "1:I"));
            Assert.Equal(-1, CommonFunc.GetTagIndex(provider, "2:I"));
            // The range is inclusive and the bad 100 is skipped: (1 + 2 + 3 + 6) / 4 = 3.
            Assert.Equal(3.0, CommonFunc.CalcChAvg(provider, 0, 4, "1", "I"));
            // A range holding only the bad sample, or lying past tag 1's five samples, has no good
            // sample and gives NaN.
            Assert.True(double.IsNaN(CommonFunc.CalcChAvg(provider, 3, 3, "1", "I")));
            Assert.True(double.IsNaN(CommonFunc.CalcChAvg(provider, 10, 19, "1", "I")));
        }
    }
}
