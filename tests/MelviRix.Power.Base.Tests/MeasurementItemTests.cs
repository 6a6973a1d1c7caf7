using MelviRix.Osci;
using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    public class MeasurementItemTests
    {
        [Fact]
        public void IPWHCEndBelowOneNeverFallsBelowTheStart()
        {
            HarmonicGroupDataModel group = HarmonicGroupDataModel.InitElementGroup(0, WiringType.P1W1, -1, 1, true, false, false);
            group.IPWHCEnd = 0;

            Assert.Equal(14, group.IPWHCEnd);
        }
    }
}
