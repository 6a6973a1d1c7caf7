/*
 * Checks that the default display settings hold one group, "Normal", whose items include a used
 * Urms with no type.
 */
using System.Linq;
using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    public class DefaultDisplaySettingTests
    {
        [Fact]
        public void InstanceReadsTheShippedDisplaySettingFile()
        {
            DisplaySettingGroup group = Assert.Single(DefaultDisplaySetting.Instance.GroupList);

            Assert.Equal("Normal", group.Name);
            Assert.Contains(group.ItemsList, item => item.Name == "Urms" && item.IsUse && item.Type == null);
        }
    }
}
