using System.Collections.Generic;
using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    public class CycleWindowTests
    {
        private static ElementDataSourse SetBlock(ElementDataSourse last, long startNo, int dataNum, ProjectElementSetting element, AnalyzeParam param)
        {
            ElementDataSourse source = new ElementDataSourse();
            source.SetSourseData(last == null, startNo, dataNum, last,
                Signals.Sine(50.0, 325.0, 0.3, startNo, dataNum), Signals.Sine(50.0, 10.0, -0.2, startNo, dataNum),
                element, param, 0.00001);
            return source;
        }

        [Fact]
        public void SetSourseDataOnConsecutiveBlocksFindsFiftyHertzAndAWindowInsideEachBlock()
        {
            ProjectElementSetting element = new ProjectElementSetting { EleNo = 1, Synchronization = 1 };
            element.SetRealRange(600, 20);
            AnalyzeParam param = new AnalyzeParam { IecFreqMode = IECFreqModes.Freq50Hz, IsIECMode = true, AnalyzeInterval = 200 };

            ElementDataSourse first = SetBlock(null, 0, 30000, element, param);
            ElementDataSourse second = SetBlock(first, 30000, 30000, element, param);

            foreach (ElementDataSourse block in new[] { first, second })
            {
                Assert.InRange(block.UDataSourse.Freq, 49.99, 50.01);
                Assert.InRange(block.IDataSourse.Freq, 49.99, 50.01);
                Assert.InRange(block.StartDataNo, block.AnalyzeStartDataNo, block.EndDataNo - 1);
                // Ten cycles of 2000 samples in IEC mode at 50 Hz.
                Assert.Equal(20000, block.EndDataNo - block.StartDataNo + 1);
                Assert.True(block.EndDataNo < block.AnalyzeStartDataNo + 30000);
                Assert.Equal(block.EndDataNo, block.HarmEndNo);
                Assert.InRange(block.PeriodWaveData.MidZeroPointNo, block.StartDataNo, block.EndDataNo);
            }
            // The second block continues the first one's frequency history.
            Assert.Same(first.UDataSourse.FreqHis, second.UDataSourse.FreqHis);
        }
    }
}
