/*
 * Tests CommonFunc's text helpers for values, statuses, times, phases, frequencies, ranges,
 * synchronization channels, wiring, test types and file paths, with each expected string fixed per
 * row. The rows show which units get SI prefixes and which get their own fixed format.
 */
using System;
using System.IO;
using MelviRix.Data.Core;
using MelviRix.Osci;
using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    public class FormattingTests
    {
        [Theory]
        [InlineData(1234.5, 5, "V", "1.2345", "k")]
        [InlineData(-2.5e7, 4, "W", "-25.00", "M")]
        [InlineData(0.00123, 4, "A", "1.230", "m")]
        [InlineData(2e-6, 4, "A", "2.000", "\u03bc")]
        [InlineData(123456.0, 5, "", "123456", "")]
        [InlineData(12.3456, 5, null, "12.346", "")]
        [InlineData(49.99876, 3, "Hz", "49.9988", "")]
        [InlineData(12.5, 4, "%", "12.50", "")]
        [InlineData(-190.0, 4, "°", "170.000", "")]
        [InlineData(3723.45, 4, "s", "1h2m3.4s", "")]
        [InlineData(double.NaN, 4, "V", "", "")]
        public void ValueToStringPicksThePrefixAndDigitsForTheUnit(double value, int digits, string unit, string expected, string expectedPrefix)
        {
            // Each row checks the digit string and the SI prefix returned through the out
            // parameters.
            CommonFunc.ValueToString(value, digits, unit, out string text, out string prefix);

            Assert.Equal(expected, text);
            Assert.Equal(expectedPrefix, prefix);
        }

        [Fact]
        public void ConvertValueToStringShowsTheStatusLabelForAnyStatusButAGoodSample()
        {
            CommonFunc.ConvertValueToString(1500.0, DataStatus.DataEmpty_0, 4, "V", out string good, out string goodPrefix);
            CommonFunc.ConvertValueToString(1500.0, DataStatus.OverRange_2, 4, "V", out string over, out string overPrefix);

            // A good sample is formatted like ValueToString: 1500 with four digits gives "1.500"
            // and "k".
            Assert.Equal(new[] { "1.500", "k" }, new[] { good, goodPrefix });
            // Any other status replaces the number with its label and leaves the prefix empty.
            Assert.Equal(new[] { DataStatusHelper.GetStatusLabel(DataStatus.OverRange_2), "" }, new[] { over, overPrefix });
        }

        [Theory]
        [InlineData("s", "99d23h59m59.9s")]
        [InlineData("Hz", "10.0000")]
        [InlineData("°", "-180.000")]
        [InlineData("%", "-9999.0")]
        [InlineData("V", "-40.000")]
        public void MeasValueFormaterGivesTheWidestSampleOfTheUnit(string unit, string expected)
        {
            // The value 3.0 does not appear in any result: each unit yields its widest sample
            // text.
            CommonFunc.MeasValueFormater(3.0, DataStatus.DataEmpty_0, 5, unit, out string text, out string prefix);

            Assert.Equal(expected, text);
        }

        [Fact]
        public void TimePhaseFrequencyDateAndDigitHelpers()
        {
            Assert.Equal("5.0s", CommonFunc.TimeToValue(5.0));
            // 90061.29 s is 1 day, 1 h, 1 min and 1.29 s, and the seconds keep one decimal.
            Assert.Equal("1d1h1m1.2s", CommonFunc.TimeToValue(90061.29));
            // Phases wrap into range, so 370° becomes 10°.
            Assert.Equal("10.000", CommonFunc.PhaseToValue(370.0));
            Assert.Equal("50.0000", CommonFunc.FreqToValue(50.0));
            // Three digits give 999, and zero digits give no limit.
            Assert.Equal(999.0, CommonFunc.GetMaxValue(3));
            Assert.Equal(double.MaxValue, CommonFunc.GetMaxValue(0));
            Assert.Equal("2026-12-14 08:05:03", CommonFunc.GetDataTime(new DateTime(2026, 12, 14, 8, 5, 3)));
            Assert.Equal("", CommonFunc.GetDataTime(null));
            // Whole seconds only: the 900 ms are dropped from 86401.
            Assert.Equal(86401L, CommonFunc.GetUnixTime(new DateTime(1970, 1, 2, 0, 0, 1, 900)));
        }

        [Theory]
        [InlineData(RangeType.Auto, "Auto", "Auto")]
        [InlineData(RangeType.Rng10V, "6V(10V)", "5V(10V)")]
        [InlineData(RangeType.Rng50mV, "30mV(50mV)", "25mV(50mV)")]
        [InlineData(RangeType.Rng1V, "0.6V(1V)", "0.5V(1V)")]
        [InlineData(RangeType.Rng2000V, "1000V(2000V)", "1000V(2000V)")]
        public void RangeLabelsShowTheRealRangeBeforeTheRatedOne(RangeType range, string voltage, string current)
        {
            Assert.Equal(voltage, CommonFunc.ExtractURangeTypeString(range));
            Assert.Equal(current, CommonFunc.ExtractIRangeTypeString(range));
        }

        [Theory]
        [InlineData(0, "U1")]
        [InlineData(1, "U1")]
        [InlineData(3, "U2")]
        [InlineData(4, "I2")]
        [InlineData(16, "I8")]
        [InlineData(17, "")]
        [InlineData(-1, "")]
        public void ExtractSynchronizationNamesTheSourceChannel(int index, string expected)
        {
            Assert.Equal(expected, CommonFunc.ExtractSynchronization(index));
        }

        [Fact]
        public void WiringFunctionTestTypeAndFileLabels()
        {
            // A sigma index of 2 appends SigmaB to the wiring name.
            Assert.Equal("UV(SigmaB)", CommonFunc.ExtractWiringTypeString(WiringType.P3W2_UV, 2));
            Assert.Equal("UV", CommonFunc.ExtractWiringTypeString(WiringType.P3W2_UV));
            Assert.Equal("Urms * Irms", CommonFunc.ExtractSFunctionTypeString(SFunctionType.Urms_Irms));
            Assert.Equal("IEC61000-3-2(Ed5)", CommonFunc.GetSpecialTestTypeName(TestTypes.IEC6100032));
            Assert.Equal("投切测试", CommonFunc.GetSpecialTestTypeName(TestTypes.CurrentSwitch));
            // Test types outside the enum give an empty name.
            Assert.Equal("", CommonFunc.GetSpecialTestTypeName((TestTypes)99));
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CommonParams.settingFileSubFolder), CommonFunc.GetAppDataFolder());
            // The report info file lies directly in the app data folder.
            Assert.Equal(CommonFunc.GetAppDataFolder(), Path.GetDirectoryName(CommonFunc.GetReportInfoFilePath()));
        }
    }
}
