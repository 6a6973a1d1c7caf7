/*
 * Writes settings models to a random temp file with CommonFunc's save methods and reads them back
 * with the matching load methods. The tests check that values survive the round trip and that
 * failed loads hand out defaults. Dispose deletes the file after each test.
 */
using System;
using System.IO;
using MelviRix.Osci;
using MelviRix.Power.Base;
using Xunit;

namespace MelviRix.Power.Base.Tests
{
    public class SettingsPersistenceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own file name. The file
        /// itself exists only after a save.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            // File.Delete does nothing when the file was never written, as in the missing-file
            // test.
            File.Delete(this.path);
        }

        [Fact]
        public void MonitorSetModelRoundTripsThroughSaveJsonAndLoadJson()
        {
            MonitorSetModel saved = new MonitorSetModel { RatedU = 230.0, RatedPk = 50.0, PhaseSystem = 1, DevName = "Line 2" };

            Assert.True(CommonFunc.SaveJson(this.path, saved));
            Assert.True(CommonFunc.LoadJson(this.path, out MonitorSetModel loaded));

            Assert.False(saved.IsRatedSettingChanged(loaded));
            // RatedP follows from the restored RatedPk, so 50 becomes 50000.
            Assert.Equal(50000.0, loaded.RatedP);
        }

        [Fact]
        public void FunctionSettingsWithGroupsRoundTrip()
        {
            FunctionSettingDataModel saved = new FunctionSettingDataModel();
            saved.ListNormalGroup.Add(NormalGroupDataModel.InitSigmaGroup(0, WiringType.Wiring3P3ab));
            saved.ListHarmonicGroup.Add(HarmonicGroupDataModel.InitElementGroup(0, WiringType.P3W3, 0, 1, false, false, false));
            saved.ListHarmonicGroup[0].IPWHCStart = 20;

            Assert.True(CommonFunc.SaveJson(this.path, saved));
            Assert.True(CommonFunc.LoadJson(this.path, out FunctionSettingDataModel loaded));

            // The sigma group keeps its 28 functions and its wiring, and the harmonic group keeps
            // its IPWHC start of 20. The locked count, 3 for one P3W3 group in sigma 0, is derived
            // again from the loaded groups.
            Assert.Equal(28, loaded.ListNormalGroup[0].FunctionList.Count);
            Assert.Equal(WiringType.Wiring3P3ab, loaded.ListNormalGroup[0].Wiring);
            Assert.Equal(20, loaded.ListHarmonicGroup[0].IPWHCStart);
            Assert.Equal(3, loaded.HarmLockElementsCnt);
            // The default user functions come back too.
            Assert.Equal("ETA1", loaded.ListUserDefFun[0].TagNo);
        }

        [Fact]
        public void SaveJson2WritesTheRuntimeTypeWhereSaveJsonCannot()
        {
            object saved = new RecordSettingDataModel { RecordInterval = 5000, FileName = "Run7" };

            // When passed as object, SaveJson returns false, while SaveJson2 writes a file that
            // loads back as RecordSettingDataModel.
            Assert.False(CommonFunc.SaveJson(this.path, saved));
            Assert.True(CommonFunc.SaveJson2(this.path, saved));
            Assert.True(CommonFunc.LoadJson(this.path, out RecordSettingDataModel loaded));

            Assert.Equal(5000, loaded.RecordInterval);
            Assert.Equal("Run7", loaded.FileName);
        }

        [Fact]
        public void NewtonsoftFormsRoundTripDeviceConnectSetting()
        {
            DeviceConnectSetting saved = new DeviceConnectSetting { HostName = "localhost", PortNo = 5025, UserName = "operator" };

            // The Newtonsoft save pairs with both the Newtonsoft load and the generic LoadJson
            // that returns the object.
            Assert.True(CommonFunc.SaveJsonByNewtonJson(this.path, saved));
            Assert.True(CommonFunc.LoadJsonByNewtonJson(this.path, out DeviceConnectSetting byOut));
            DeviceConnectSetting byReturn = CommonFunc.LoadJson<DeviceConnectSetting>(this.path);

            Assert.True(saved.CompareTo(byOut));
            Assert.True(saved.CompareTo(byReturn));
        }

        [Fact]
        public void JsonStringToObjectReadsDataContractJson()
        {
            // Property names in the JSON text map straight onto the members.
            ProjectElementSetting element = CommonFunc.JsonStringToObject<ProjectElementSetting>("{\"EleNo\":2,\"UChannelNo\":\"CH3\",\"Synchronization\":4}");

            Assert.Equal(2, element.EleNo);
            Assert.Equal("CH3", element.UChannelNo);
            Assert.Equal(4, element.Synchronization);
        }

        [Fact]
        public void MissingFileAndBadTextGiveTheDefaultsAndBadTextIsLogged()
        {
            // With no file, the generic LoadJson returns null, while the out forms return false
            // and hand out a default instance with RatedU 400 and PortNo 34434.
            Assert.Null(CommonFunc.LoadJson<MonitorSetModel>(this.path));
            Assert.False(CommonFunc.LoadJson(this.path, out MonitorSetModel missing));
            Assert.Equal(400.0, missing.RatedU);
            Assert.False(CommonFunc.LoadJsonByNewtonJson(this.path, out DeviceConnectSetting missingDevice));
            Assert.Equal(34434, missingDevice.PortNo);

            // Truncated JSON makes the loads fail the same way a missing file does.
            File.WriteAllText(this.path, "{\"RatedU\":");
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            // Console.Error is redirected to catch the logged messages and restored in finally, so
            // other tests write to the real stream.
            Console.SetError(log);
            try
            {
                Assert.Null(CommonFunc.LoadJson<MonitorSetModel>(this.path));
                Assert.False(CommonFunc.LoadJson(this.path, out MonitorSetModel bad));
                Assert.Equal(400.0, bad.RatedU);
                Assert.Equal(400.0, CommonFunc.JsonStringToObject<MonitorSetModel>("not json").RatedU);
            }
            finally
            {
                Console.SetError(error);
            }

            // The file load and the string conversion each log their own failure text.
            Assert.Contains("Error happened in LoadJson()", log.ToString());
            Assert.Contains("Error happened in JsonStringToObject()", log.ToString());
        }
    }
}
