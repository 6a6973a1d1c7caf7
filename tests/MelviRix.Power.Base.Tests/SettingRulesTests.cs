/*
 * Checks the rules that MonitorSetModel, RecordSettingDataModel, DeviceConnectSetting and
 * SigmaElement apply when their properties are set. These cover derived ratings and their change
 * events, clamping of averaging and integration fields, fallback minimums, clone comparison and
 * sigma validation against a provider. Each test builds a fresh model, sets values in a fixed
 * order and reads back what the setters stored.
 */
using System;
using System.Collections.Generic;
using MelviRix.Data.Core;
using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    public class SettingRulesTests
    {
        [Fact]
        public void RatedCurrentAndRatedChangeEvents()
        {
            MonitorSetModel model = new MonitorSetModel();
            List<string> events = new List<string>();
            model.RatedUChangedEvent = u => events.Add("U" + u);
            model.RatedPChangedEvent = p => events.Add("P" + p);

            // A fresh model already reports a rated current string with four decimals and an "A"
            // unit.
            Assert.Equal("144.3376A", model.RatedIStr);
            model.RatedU = 230.0;
            // RatedPk is in kilowatts, so the P event carries 23000. With PhaseSystem 1 the
            // current is 23000 / 230 = 100 A. Setting PhaseSystem raises no event of its own.
            model.RatedPk = 23.0;
            model.PhaseSystem = 1;

            Assert.Equal(100.0, model.RatedI, 9);
            Assert.Equal(new[] { "U230", "P23000" }, events);
            Assert.False(model.IsIECMode);
            // A MonitorInterval of 0 is what turns IEC mode on.
            model.MonitorInterval = 0;
            Assert.True(model.IsIECMode);
        }

        [Fact]
        public void IsRatedSettingChangedComparesOnlyRatedAndDeviceFields()
        {
            MonitorSetModel model = new MonitorSetModel { DevNo = "7" };

            // Differences in MonitorInterval and AvgType are ignored, while DevNo and RatedPk
            // differences count.
            Assert.False(model.IsRatedSettingChanged(new MonitorSetModel { DevNo = "7", MonitorInterval = 0, AvgType = 1 }));
            Assert.True(model.IsRatedSettingChanged(new MonitorSetModel { DevNo = "8" }));
            Assert.True(model.IsRatedSettingChanged(new MonitorSetModel { DevNo = "7", RatedPk = 1.0 }));
        }

        [Theory]
        [InlineData(0, 40, 40)]
        [InlineData(1, 40, 32)]
        [InlineData(2, 40, 16)]
        [InlineData(2, 1, 2)]
        public void AvgConstantIsClampedByTheAveragingType(int avgType, int requested, int expected)
        {
            // The initializer sets AvgType before AvgConstant, so the clamp uses the intended
            // type: type 0 keeps 40, type 1 caps at 32, and type 2 caps at 16 and raises 1 to 2.
            MonitorSetModel model = new MonitorSetModel { AvgType = avgType, AvgConstant = requested };

            Assert.Equal(expected, model.AvgConstant);
        }

        /// <summary>
        /// Each row sets hour, minute and second in that order. For example, 9999 h 60 min carries
        /// to the 10000 h cap, and 1 h 59 min 75 s carries twice to 2 h 0 min 15 s. A non-numeric
        /// second reads as 0, and 12000 h is cut to 10000 with the other fields kept.
        /// </summary>
        [Theory]
        [InlineData("9999", "60", "0", "10000", "0", "0")]
        [InlineData("1", "130", "x", "2", "70", "0")]
        [InlineData("1", "130", "0", "3", "10", "0")]
        [InlineData("1", "59", "75", "2", "0", "15")]
        [InlineData("9999", "59", "60", "10000", "0", "0")]
        [InlineData("12000", "5", "5", "10000", "5", "5")]
        public void IntegrationTimeCarriesIntoTheNextFieldAndCapsAtTenThousandHours(string hour, string minute, string second, string expectedHour, string expectedMinute, string expectedSecond)
        {
            MonitorSetModel model = new MonitorSetModel();
            model.InteHour = hour;
            model.InteMinute = minute;
            model.InteSecond = second;

            Assert.Equal(new[] { expectedHour, expectedMinute, expectedSecond }, new[] { model.InteHour, model.InteMinute, model.InteSecond });
            // Every row leaves IsRepeat set.
            Assert.True(model.IsRepeat);
        }

        [Fact]
        public void IntegrationWindowKeepsItsEndAfterItsStart()
        {
            MonitorSetModel model = new MonitorSetModel();
            DateTime start = new DateTime(2027, 1, 1, 8, 0, 0);
            // Setting the start moves the end to one hour later.
            model.InteStartTime = start;
            Assert.Equal(start.AddHours(1.0), model.InteEndTime);

            // An end before the start is refused and the end stays at start plus one hour, while
            // an end equal to the start is accepted.
            model.InteEndTime = start.AddMinutes(-1.0);
            Assert.Equal(start.AddHours(1.0), model.InteEndTime);
            model.InteEndTime = start;
            Assert.Equal(start, model.InteEndTime);

            // ResetInte after an invalid hour text clears IsRepeat and restores the one-hour
            // window from the current start.
            model.InteHour = "x";
            model.ResetInte();
            Assert.False(model.IsRepeat);
            Assert.Equal(model.InteStartTime.AddHours(1.0), model.InteEndTime);
        }

        [Fact]
        public void RecordSettingsFallBackToTheirMinimums()
        {
            RecordSettingDataModel record = new RecordSettingDataModel();
            // FileCutTime starts at 1, but 0 set later falls back to 30, and a negative sample
            // rate falls back to 100.
            Assert.Equal(1, record.FileCutTime);

            // With the default MonitorInterval, an interval of 500 is raised to 1000. After
            // MonitorInterval is set to 100, 500 is accepted.
            record.RecordInterval = 500;
            Assert.Equal(1000, record.RecordInterval);
            record.MonitorInterval = 100;
            record.RecordInterval = 500;
            Assert.Equal(500, record.RecordInterval);
            record.FileCutTime = 0;
            record.RecordSampleRate = -1;
            Assert.Equal(30, record.FileCutTime);
            Assert.Equal(100, record.RecordSampleRate);
        }

        [Fact]
        public void DeviceConnectSettingCloneComparesEqualUntilAFieldChanges()
        {
            DeviceConnectSetting setting = new DeviceConnectSetting { HostName = "localhost", PortNo = 5025, Password = "pw", DevModel = "MX-8", FirmVersion = "2.1", SerialNo = "90" };
            DeviceConnectSetting clone = setting.Clone();

            // The clone compares equal, FirmVersion included, until the port alone is changed.
            Assert.True(setting.CompareTo(clone));
            Assert.Equal("2.1", clone.FirmVersion);
            clone.PortNo = 5026;
            Assert.False(setting.CompareTo(clone));
            // A setting that differs in SerialNo and has no FirmVersion also compares unequal.
            Assert.False(setting.CompareTo(new DeviceConnectSetting { HostName = "localhost", PortNo = 5025, Password = "pw", DevModel = "MX-8", SerialNo = "91" }));
        }

        [Fact]
        public void SigmaElementIsValidWhenEveryAssignedElementIsServed()
        {
            StandInDataProvider provider = new StandInDataProvider(0.00001, "1:U", "1:I", "2:U");
            SystemElement system = new SystemElement(new ElementInfo("1:U", "1:I"), new ElementInfo("2:U", "2:I"));

            // With no element index assigned, the sigma is invalid.
            Assert.False(new SigmaElement().IsElementValid());
            Assert.False(new SigmaElement().CheckElement(system, provider));
            Assert.True(new SigmaElement { EBIndex = 0 }.CheckElement(system, provider));
            Assert.False(new SigmaElement { EAIndex = 0, EBIndex = 1 }.CheckElement(system, provider));
            Assert.False(new SigmaElement { EAIndex = 0, ECIndex = 5 }.CheckElement(system, provider));

            SigmaElement sigma = new SigmaElement { EAIndex = 0, URange = 600.0, Wiring = 2 };
            // CompareTo looks at URange as well as the indexes and wiring.
            Assert.True(sigma.CompareTo(new SigmaElement { EAIndex = 0, URange = 600.0, Wiring = 2 }));
            Assert.False(sigma.CompareTo(new SigmaElement { EAIndex = 0, URange = 300.0, Wiring = 2 }));
        }
    }
}
