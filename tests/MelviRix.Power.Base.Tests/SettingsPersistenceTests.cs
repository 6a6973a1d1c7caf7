using System.IO;
using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    public class SettingsPersistenceTests
    {
        [Fact]
        public void MonitorSetModelRoundTripsThroughSaveJsonAndLoadJson()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            MonitorSetModel saved = new MonitorSetModel { RatedU = 230.0, RatedPk = 50.0, PhaseSystem = 1, DevName = "Line 2" };

            Assert.True(CommonFunc.SaveJson(path, saved));
            Assert.True(CommonFunc.LoadJson(path, out MonitorSetModel loaded));

            Assert.False(saved.IsRatedSettingChanged(loaded));
            Assert.Equal(50000.0, loaded.RatedP);
            File.Delete(path);
        }
    }
}
