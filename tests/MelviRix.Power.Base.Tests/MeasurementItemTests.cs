/*
 * Builds measurement groups, function settings and test-module item lists through their factory
 * methods, then checks the names, counts, indexes and clamped settings that come out. Normal and
 * harmonic groups are created from an index, a wiring type and flags. FunctionSettingDataModel
 * holds lists of such groups and derives a locked element count from them. The two private helpers
 * build element settings and harmonic settings, and CommonFunc.GetTestModuleItems combines these
 * with a MonitorSetModel to pick the items a test module offers.
 */
using System.Collections.Generic;
using System.Linq;
using MelviRix.Osci;
using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    public class MeasurementItemTests
    {
        [Fact]
        public void NormalGroupsNumberTheirItemsByPosition()
        {
            // The zero-based position 0 becomes the 1 in the group title and the "E1:" prefix of
            // every function name.
            NormalGroupDataModel first = NormalGroupDataModel.InitElementGroup(0, WiringType.P1W1, true);
            // With the last flag false the group stops at 33 functions, while the first group,
            // built with true, gets Time, Pt1.5s and PFt1.5s as functions 34 to 36.
            NormalGroupDataModel second = NormalGroupDataModel.InitElementGroup(1, WiringType.P1W1, false);
            // Sigma groups are lettered rather than numbered, so index 1 gives "SigmaB", and the
            // wiring type passed in is kept in Wiring.
            NormalGroupDataModel sigma = NormalGroupDataModel.InitSigmaGroup(1, WiringType.Wiring3a3w2m);

            Assert.Equal("功率单元1", first.GroupTitle);
            Assert.Equal(new[] { "E1:Time", "E1:Pt1.5s", "E1:PFt1.5s" }, first.FunctionList.Skip(33).Select(f => f.FunName));
            Assert.Equal(33, second.FunctionList.Count);
            Assert.Equal("SigmaB", sigma.GroupTitle);
            Assert.Equal(WiringType.Wiring3a3w2m, sigma.Wiring);
            Assert.Equal("SigmaB:DeltaIcmn", sigma.FunctionList.Last().FunName);
            // A sigma group's function list depends on its wiring: P3W3 yields 22 entries, while
            // Wiring3a3w2m ends with a DeltaIcmn entry.
            Assert.Equal(22, NormalGroupDataModel.InitSigmaGroup(0, WiringType.P3W3).FunctionList.Count);
            foreach (NormalGroupDataModel group in new[] { first, second, sigma })
            {
                // FunIndex equals the position in the list, including the extra entries added by
                // the last flag.
                Assert.Equal(Enumerable.Range(0, group.FunctionList.Count), group.FunctionList.Select(f => f.FunIndex));
            }
            // Only nine of the first group's functions have IsRecord set, and both extra timed
            // entries are among them.
            Assert.Equal(new[] { "E1:Urms", "E1:Irms", "E1:P", "E1:S", "E1:PF", "E1:fU", "E1:fI", "E1:Pt1.5s", "E1:PFt1.5s" },
                first.FunctionList.Where(f => f.IsRecord).Select(f => f.FunName));
        }

        [Fact]
        public void HarmonicGroupsDependOnModeAndWiring()
        {
            // The third argument 0 puts "SigmaA" in front of the element title, while -1 in the
            // other two groups leaves the title alone. The fourth argument, 3, is kept as
            // Synchronization.
            HarmonicGroupDataModel normal = HarmonicGroupDataModel.InitElementGroup(1, WiringType.P1W1, 0, 3, false, true, false);
            // The fifth argument switches on the IEC entries such as IPWHC.
            HarmonicGroupDataModel iec = HarmonicGroupDataModel.InitElementGroup(1, WiringType.P1W1, -1, 3, true, false, false);
            // With the fifth argument true, the sixth adds 16 more functions, and their FunIndex
            // values continue without a gap.
            HarmonicGroupDataModel iecHf = HarmonicGroupDataModel.InitElementGroup(1, WiringType.P1W1, -1, 3, true, true, false);

            Assert.Equal(new[] { "E2:Uk", "E2:Uk%", "E2:Ik", "E2:Ik%", "E2:Pk", "E2:Phik" }, normal.FunctionList.Take(6).Select(f => f.FunName));
            Assert.Equal("SigmaA功率单元2", normal.WholeName);
            Assert.Equal("功率单元2", iec.WholeName);
            Assert.Equal(3, iec.Synchronization);
            Assert.DoesNotContain(normal.FunctionList, f => f.FunName == "E2:IPWHC");
            Assert.Contains(iec.FunctionList, f => f.FunName == "E2:IPWHC");
            Assert.Equal(16, iecHf.FunctionList.Count - iec.FunctionList.Count);
            Assert.Equal(Enumerable.Range(0, iecHf.FunctionList.Count), iecHf.FunctionList.Select(f => f.FunIndex));
            // Sigma harmonic groups size their lists by wiring: 20 functions for three-phase
            // four-wire, 10 for three-phase two-wire and 7 for single-phase.
            Assert.Equal(20, HarmonicGroupDataModel.InitSigmaGroup(0, WiringType.ThreePhase4Wire, 1, true).FunctionList.Count);
            Assert.Equal(10, HarmonicGroupDataModel.InitSigmaGroup(0, WiringType.ThreePhase2Wire, 1, true).FunctionList.Count);
            Assert.Equal(7, HarmonicGroupDataModel.InitSigmaGroup(0, WiringType.SinglePhase, 1, true).FunctionList.Count);
        }

        [Fact]
        public void HarmonicSettingsClampAndReportTheStoredValue()
        {
            // Sigma index 2 and the IEC flag are carried into every event the handler records
            // below.
            HarmonicGroupDataModel group = HarmonicGroupDataModel.InitSigmaGroup(2, WiringType.P3W3, 1, true);
            group.IsIecMode = true;
            List<(HarmonicSetItem, bool, int, int)> changes = new List<(HarmonicSetItem, bool, int, int)>();
            // Each change event reports the setting, the IEC flag, the sigma index and the value
            // actually stored, not the one requested.
            group.ConfigChangeEvent = (item, isIecMode, sigmaIndex, value) => changes.Add((item, isIecMode, sigmaIndex, value));

            // The maximum order 150 is stored as 100, an IPWHC start of 50 as 40, an IPOHC end of
            // 5 as 21 and an IPOHC start of -3 as 1.
            group.HMaxOrder = 150;
            group.IPWHCStart = 50;
            group.IPOHCEnd = 5;
            group.IPOHCStart = -3;
            group.IsCalcHarm = true;
            // SetIsCalcHarm turns calculation off again without adding a sixth event, unlike the
            // IsCalcHarm setter.
            group.SetIsCalcHarm(0);

            Assert.Equal(new[]
            {
                (HarmonicSetItem.HMaxOrder, true, 2, 100),
                (HarmonicSetItem.IPWHCStart, true, 2, 40),
                (HarmonicSetItem.IPOHCEnd, true, 2, 21),
                (HarmonicSetItem.IPOHCStart, true, 2, 1),
                (HarmonicSetItem.IsCalc, true, 2, 1)
            }, changes);
            Assert.False(group.IsCalcHarm);
        }

        [Fact]
        public void IPWHCEndBelowOneNeverFallsBelowTheStart()
        {
            HarmonicGroupDataModel group = HarmonicGroupDataModel.InitElementGroup(0, WiringType.P1W1, -1, 1, true, false, false);
            // An end of 0 is stored as 14, not as the value passed in.
            group.IPWHCEnd = 0;

            Assert.Equal(14, group.IPWHCEnd);
        }

        [Fact]
        public void FunctionSettingsHoldTheUserFunctionsAndTheLockedElementCount()
        {
            FunctionSettingDataModel settings = new FunctionSettingDataModel();
            // A new settings object starts with 100 user functions: ETA1 to ETA4 in the first four
            // slots, F1 to F16 in slots 4 to 19, and channel A100 in slot 99.
            Assert.Equal(100, settings.ListUserDefFun.Count);
            Assert.Equal(new[] { "ETA1", "ETA4", "F1", "F16", "" }, new[] { 0, 3, 4, 19, 20 }.Select(i => settings.ListUserDefFun[i].TagNo));
            Assert.Equal("A100", settings.ListUserDefFun[99].Channel);
            Assert.Equal(0, settings.HarmLockElementsCnt);

            // A P2W1 group in sigma 0 locks two elements, and moving it out with SigmaIndex -1
            // drops the count to one, so the count depends on SigmaIndex.
            settings.ListHarmonicGroup.Add(HarmonicGroupDataModel.InitElementGroup(0, WiringType.P2W1, 0, 1, false, false, false));
            Assert.Equal(2, settings.HarmLockElementsCnt);
            settings.ListHarmonicGroup[0].SigmaIndex = -1;
            Assert.Equal(1, settings.HarmLockElementsCnt);

            // InitUserFuncs replaces the 100 defaults with exactly the list it is given.
            settings.InitUserFuncs(new List<DeviceMathSettingItem> { new DeviceMathSettingItem { TagNo = "P1" } });
            Assert.Equal("P1", Assert.Single(settings.ListUserDefFun).TagNo);
        }

        /// <summary>
        /// Builds an element setting from only the number, wiring code and WiringNo that these
        /// tests vary.
        /// </summary>
        private static ProjectElementSetting Element(int eleNo, int wiring, int wiringNo)
        {
            return new ProjectElementSetting { EleNo = eleNo, Wiring = wiring, WiringNo = wiringNo };
        }

        /// <summary>
        /// Builds one P1W1 harmonic group per flag, outside any sigma, with calculation on or off
        /// by that flag, so flag i belongs to element number i + 1.
        /// </summary>
        private static FunctionSettingDataModel Harmonics(params bool[] isCalc)
        {
            FunctionSettingDataModel settings = new FunctionSettingDataModel();
            for (int i = 0; i < isCalc.Length; i++)
            {
                settings.ListHarmonicGroup.Add(HarmonicGroupDataModel.InitElementGroup(i, WiringType.P1W1, -1, 1, false, false, false));
                settings.ListHarmonicGroup[i].SetIsCalcHarm(isCalc[i] ? 1 : 0);
            }
            return settings;
        }

        [Fact]
        public void TestModuleItemsFollowThePhaseSystemAndWiring()
        {
            // Elements 2 and 3 share WiringNo 1, while 1 and 4 have WiringNo 0. Element 4 is also
            // the one whose harmonic calculation is off.
            List<ProjectElementSetting> single = new List<ProjectElementSetting> { Element(1, 0, 0), Element(2, 1, 1), Element(3, 1, 1), Element(4, 0, 0) };
            List<ProjectElementSetting> three = new List<ProjectElementSetting> { Element(1, 4, 1), Element(2, 4, 1), Element(3, 4, 1), Element(4, 2, 2), Element(5, 2, 2) };

            // Single-phase mode lists element 1 as "E1" and the pair 2 and 3 as "SigmaA" with data
            // value "S1". Element 4, which matches element 1 except for its false flag, is left
            // out.
            var singleItems = CommonFunc.GetTestModuleItems(new MonitorSetModel { PhaseSystem = 1 }, Harmonics(true, true, true, false), single);
            // In three-phase mode only the sigma groups appear: WiringNo 1 as SigmaA/S1 and
            // WiringNo 2 as SigmaB/S2.
            var threeItems = CommonFunc.GetTestModuleItems(new MonitorSetModel { PhaseSystem = 3 }, Harmonics(true, true, true, true, true), three);

            Assert.Equal(new[] { "E1=E1", "SigmaA=S1" }, singleItems.Select(c => c.DisplayString + "=" + c.DataValue));
            Assert.Equal(new[] { "SigmaA=S1", "SigmaB=S2" }, threeItems.Select(c => c.DisplayString + "=" + c.DataValue));
            // A phase system of 2 yields no items at all.
            Assert.Empty(CommonFunc.GetTestModuleItems(new MonitorSetModel { PhaseSystem = 2 }, Harmonics(true), single.Take(1).ToList()));
            // GetCalcElements turns a sigma data value into the numbers of the elements sharing
            // that WiringNo, and an "E" value into the single element it names.
            Assert.Equal(new[] { 4, 5 }, CommonFunc.GetCalcElements("S2", three));
            Assert.Equal(new[] { 3 }, CommonFunc.GetCalcElements("E3", three));
            Assert.Equal(new[] { 1 }, CommonFunc.GetCalcElements("", three));
        }
    }
}
