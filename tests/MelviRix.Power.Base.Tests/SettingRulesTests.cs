using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    public class SettingRulesTests
    {
        [Fact]
        public void MinuteCarryIntoTheHourCapLeavesZeroMinutes()
        {
            MonitorSetModel model = new MonitorSetModel();
            model.InteHour = "9999";
            model.InteMinute = "60";

            Assert.Equal(new[] { "10000", "0", "0" }, new[] { model.InteHour, model.InteMinute, model.InteSecond });
        }
    }
}
