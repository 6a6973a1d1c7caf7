/*
 * Runs the analysis chain once on generated samples of a 50 Hz voltage and current on element 1.
 * The null manager is set up from the provider and its per-tag offsets are printed. The filter
 * model is then initialised on the same provider and filled, and its last 30000 frequency-filtered
 * samples go to ElementDataSourse, which finds the frequency and cycle window printed afterwards.
 * All acquisition comes before the null and filter setup, and the monitor settings finally
 * round-trip through a temporary JSON file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelviRix.Data.Core;
using MelviRix.Power.Base;

// The caller's part: a device (here the stand-in provider) with a 50 Hz voltage and current on
// element 1 at 100 kHz, the null calibration, the filter pipeline and the cycle window.
const int sampleRate = 100000;
// 1,050,000 samples at 100 kHz are 10.5 s, or 525 cycles of 50 Hz.
const int sampleCount = 1050000;
StandInDataProvider provider = new StandInDataProvider(1.0 / sampleRate, "1:U", "1:I");
provider.Acquire(0, Enumerable.Range(0, sampleCount).Select(n => 0.5 + 325.0 * Math.Sin(2 * Math.PI * 50 * n / sampleRate)));
provider.Acquire(1, Enumerable.Range(0, sampleCount).Select(n => -0.02 + 10.0 * Math.Sin(2 * Math.PI * 50 * n / sampleRate - 0.5)));

NULLDataManager nullManager = NULLDataManager.Instance;
nullManager.Setup(provider);
nullManager.PreparNULLData();
nullManager.SetNull(true);
for (int tag = 0; tag < provider.TagNum; tag++)
{
    // Tag 0 is the voltage, so it takes V and every other tag takes A; five digits turn 1234.5
    // into "1.2345" with prefix "k".
    CommonFunc.ValueToString(nullManager.NullData[tag], 5, tag == 0 ? "V" : "A", out string offset, out string prefix);
    Console.WriteLine("Null offset {0}: {1} {2}{3}", provider.Tags[tag].tagComment, offset, prefix, tag == 0 ? "V" : "A");
}

FilterDataModel filter = FilterDataModel.Instance;
filter.Init(provider, new List<int> { 0 }, new List<int> { 500 }, new List<int> { 0 });
filter.AppendData();

const int blockSize = 30000;
// Takes the last 30000 samples, 0.3 s or 15 cycles at 50 Hz, so the block ends just before the
// filter's NextNo.
long startNo = filter.NextNo - blockSize;
ProjectElementSetting element = new ProjectElementSetting { EleNo = 1, Synchronization = 1, IsFreqFilterOn = true, FreqFilter = 500 };
element.SetRealRange(600, 20);
// In IEC mode at 50 Hz the window spans ten cycles, 20000 samples at this rate.
AnalyzeParam param = new AnalyzeParam { IecFreqMode = IECFreqModes.Freq50Hz, IsIECMode = true, AnalyzeInterval = 200 };
ElementDataSourse source = new ElementDataSourse();
// true together with a null previous block marks this as a first block with no history to
// continue.
source.SetSourseData(true, startNo, blockSize, null,
    filter.GetCalcDataList(FilterType.Freq, 0, startNo, blockSize), filter.GetCalcDataList(FilterType.Freq, 1, startNo, blockSize),
    element, param, provider.Interval);

Console.WriteLine("Frequency U1: {0} Hz, I1: {1} Hz", CommonFunc.FreqToValue(source.UDataSourse.Freq), CommonFunc.FreqToValue(source.IDataSourse.Freq));
// The end number is inclusive, hence the + 1; 20000 samples of 10 µs give 0.2 s.
Console.WriteLine("Cycle window: samples {0} to {1} ({2})", source.StartDataNo, source.EndDataNo,
    CommonFunc.TimeToValue((source.EndDataNo - source.StartDataNo + 1) * provider.Interval));
CommonFunc.ValueToString(CommonFunc.CalcChAvg(provider, source.StartDataNo, source.EndDataNo, "1", "U"), 5, "V", out string mean, out string meanPrefix);
Console.WriteLine("Mean of U1 over the window: {0} {1}V", mean, meanPrefix);

string path = Path.Combine(Path.GetTempPath(), "PowerBaseExample.MonitorSet.json");
CommonFunc.SaveJson(path, new MonitorSetModel { RatedU = 230.0, RatedPk = 11.0, PhaseSystem = 3 });
CommonFunc.LoadJson(path, out MonitorSetModel loaded);
Console.WriteLine("Loaded settings: rated U {0} V, rated P {1} kW, rated I {2}", loaded.RatedU, loaded.RatedPk, loaded.RatedIStr);
// The temp file is removed once the loaded values have been printed.
File.Delete(path);
