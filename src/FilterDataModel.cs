/*
 * Buffers samples read from a data provider and runs them through three stages of per-tag low-pass
 * filters, addressing everything by absolute sample numbers. AppendData pulls the samples the
 * provider holds beyond NextNo, one task per tag, subtracts any null offset, and feeds the batch
 * to the line stage. Only the new line output then goes, in parallel, to the frequency and
 * harmonic stages. Readers give absolute numbers, which OriginNo shifts into list positions, and
 * RemoveOldData trims the front of all three outputs while moving OriginNo forward. Init must run
 * before appending or reading, and appends, reads and trims share one lock.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;

using MelviRix.LibPQAnalyzerProxy;
using MelviRix.Data.Core;

namespace MelviRix.Power.Base
{
    public class FilterDataModel
    {
        private static FilterDataModel _instance = new FilterDataModel();
        public static FilterDataModel Instance { get { return _instance; } }
        private NULLDataManager NullManager = NULLDataManager.Instance;

        /// <summary>
        /// Guards the three outputs and the OriginNo and NextNo counters, so a reader never sees a
        /// half-appended batch or a trim in progress; GetCutoff runs without it.
        /// </summary>
        private object lockObject;
        private IDataProvider provider;
        /// <summary>
        /// Holds only the current batch of raw samples; AppendData replaces it each time, so it
        /// never grows across batches.
        /// </summary>
        private ListDoubleList SourseList;
        
        private FilterLists LineLists;
        private FilterLists FreqLists;
        private FilterLists HarmLists;

        public bool IsInit = false;

        private int sampleRate = 100000;

        private FilterDataModel()
        {
            lockObject = new object();
        }

        public int TagNum { get; private set; }
        //データ間隔[秒]
        public double Interval { get; private set; }
        //データ開始Noの絶対値
        public long OriginNo { get; set; }
        //次に取得するデータNoの絶対値
        public long NextNo { get; set; }
        //データ数
        public int DataNum { get { return (int)(NextNo - OriginNo); } }

        /// <summary>
        /// The sample rate is the rounded reciprocal of the interval, e.g. 0.00001 s gives 100000.
        /// Each cutoff list is read at tagIndex / 2, so it needs at least (TagNum + 1) / 2 entries.
        /// Calling Init again drops all buffered output and restarts both counters at zero.
        /// </summary>
        public void Init(IDataProvider provider, List<int> lineFilterCutoff, List<int> freqFilterCutoff, List<int> harmFilterCutoff)
        {
            this.provider = provider;
            sampleRate = (int)Math.Round(1 / provider.Interval);
            TagNum = provider.TagNum;
            Interval = provider.Interval;
            SourseList = new ListDoubleList(TagNum);
            LineLists = new FilterLists(TagNum, sampleRate, lineFilterCutoff);
            FreqLists = new FilterLists(TagNum, sampleRate, freqFilterCutoff);
            HarmLists = new FilterLists(TagNum, sampleRate, harmFilterCutoff);
            OriginNo = 0;
            NextNo = 0;

            IsInit = true;
        }

         //データリストを返す
        public List<double> GetCalcDataList(FilterType type, int tagIndex, long startNo, int dataNum)
        {
            lock (lockObject)
            {
                List<double> list = new List<double>();
                // Turns the absolute number into a list position, e.g. OriginNo 1000 and startNo
                // 1200 give 200; an unknown filter type returns the empty list.
                int start = (int)(startNo - OriginNo);

                switch (type)
                {
                    case FilterType.Line:
                        list = LineLists.GetCalcDataList(tagIndex, start, dataNum);
                        break;
                    case FilterType.Freq:
                        list = FreqLists.GetCalcDataList(tagIndex, start, dataNum);
                        break;
                    case FilterType.Harm:
                        list = HarmLists.GetCalcDataList(tagIndex, start, dataNum);
                        break;
                }

                return list;
            }
        }


        public double GetCalcData(FilterType type, int tagIndex, long dataNo)
        {
            lock (lockObject)
            {
                double val = double.NaN;
                // Same conversion; a position past the end of the stored output returns NaN, as
                // does an unknown filter type.
                int no = (int)(dataNo - OriginNo);

                switch (type)
                {
                    case FilterType.Line:
                        val = LineLists.GetCalcData(tagIndex, no);
                        break;
                    case FilterType.Freq:
                        val = FreqLists.GetCalcData(tagIndex, no);
                        break;
                    case FilterType.Harm:
                        val = HarmLists.GetCalcData(tagIndex, no);
                        break;
                }

                return val;
            }
        }

        public void AppendData()
        {
            lock (lockObject)
            {
                SourseList = new ListDoubleList(TagNum);
                // The gap between the provider's NextNo and ours is the number of new samples,
                // e.g. 1200 against 1000 gives 200; with no gap nothing is read or filtered.
                int dataNum = (int)(provider.NextNo - NextNo);

                if (dataNum > 0)
                {
                    Task[] tasks = new Task[TagNum];
                    for (int tagIndex = 0; tagIndex < TagNum; tagIndex++)
                    {
                        // A copy of the loop variable, so each closure keeps its own tag index
                        // instead of sharing the loop counter.
                        int dataNoByTask = tagIndex;
                        // Each task adds only to its own tag's list in SourseList, so the parallel
                        // writes touch different lists; all tasks read the same NextNo, which
                        // moves only after they finish.
                        tasks[dataNoByTask] = Task.Factory.StartNew(() => {
                            AppendDataByTasks(dataNoByTask, dataNum);
                        });
                    }
                    
                    Task.WaitAll(tasks);

                    for (int tagIndex = 0; tagIndex < TagNum; tagIndex++)
                    {
                        tasks[tagIndex].Dispose();
                    }

                    // 既読部分を除いてフィルタ
                    var startNo = (int)(NextNo - OriginNo);
                    // startNo is where the batch begins in the line output, i.e. its length before
                    // this append; NextNo advances only after all three stages have run.
                    Filter(startNo, dataNum);
                    NextNo += dataNum;
                }
            }
        }

        private void AppendDataByTasks(int tagIndex, int dataNum)
        {
            double val = 0;
            ushort state = 0;

            for (int count = 0; count < dataNum; count++)
            {
                // Reads the sample at absolute number NextNo + count for this tag.
                provider.GetData(tagIndex, NextNo + count, ref val, ref state);

                // NullDataが0へのオフセット量となる。
                if (NullManager != null && NullManager.IsNullOn && NullManager.IsNullReady[tagIndex])
                {
                    // Applied only when null correction is on and this tag's null value is ready;
                    // otherwise the raw value is kept.
                    val -= NullManager.NullData[tagIndex];
                }
                
                SourseList.AppendData(tagIndex, val);
            }
        }

        /// <summary>
        /// OldDataを格納するListを除いてクリア　絶対原点を移動させる
        /// </summary>
        /// <param name="start"></param>
        public void RemoveOldData(long start)
        {
            lock (lockObject)
            {
                // E.g. OriginNo 1000 and start 1500 remove the first 500 rows from each output. A
                // start below OriginNo or past the stored end gives a count that List.RemoveRange
                // rejects with an exception.
                int removeIndex = (int)(start - OriginNo);

                LineLists.RemoveOldData(removeIndex);
                FreqLists.RemoveOldData(removeIndex);
                HarmLists.RemoveOldData(removeIndex);

                OriginNo = start;
            }
        }

        /// <summary>
        /// Tags are paired onto cutoff entries, so tags 2 and 3 both report entry 1; this read does
        /// not take the lock.
        /// </summary>
        public double GetCutoff(FilterType type, int tagIndex)
        {
            double cutoff = 0;

            switch (type)
            {
                case FilterType.Line:
                    cutoff = LineLists.GetCutoff(tagIndex);
                    break;
                case FilterType.Freq:
                    cutoff = FreqLists.GetCutoff(tagIndex);
                    break;
                case FilterType.Harm:
                    cutoff = HarmLists.GetCutoff(tagIndex);
                    break;
            }

            return cutoff;
        }

        /// <summary>
        /// Sets up two tags at a fixed 100 kHz with no provider, for feeding data through
        /// AppendDataTest.
        /// </summary>
        public void InitTest(List<int> lineFilterCutoff, List<int> freqFilterCutoff, List<int> harmFilterCutoff)
        {
            sampleRate = 100000;
            TagNum = 2;
            Interval = 0.00001;
            SourseList = new ListDoubleList(TagNum);
            LineLists = new FilterLists(TagNum, sampleRate, lineFilterCutoff);
            FreqLists = new FilterLists(TagNum, sampleRate, freqFilterCutoff);
            HarmLists = new FilterLists(TagNum, sampleRate, harmFilterCutoff);
            OriginNo = 0;
            NextNo = 0;

            IsInit = true;
        }

        public void AppendDataTest(long no)
        {
            // Gives each tag its own sample numbers as values, from NextNo up to no − 1 (NextNo 0
            // and no 5 give 0, 1, 2, 3, 4), then filters as AppendData does but without the lock
            // or null offset.
            SourseList = new ListDoubleList(TagNum);
            
            for (int tagIndex = 0; tagIndex < TagNum; tagIndex++)
            {
                for (long dataNo = NextNo; dataNo < no; dataNo++)
                {
                    SourseList.AppendData(tagIndex, dataNo);
                }
            }

            var startNo = (int)(NextNo - OriginNo);
            var dataNum = (int)(no - NextNo);

            Filter(startNo, dataNum);
            NextNo = no;
        }

        /// <summary>
        /// Writes one value per line as UTF-8, creating the folder when missing and overwriting any
        /// existing file.
        /// </summary>
        public static void SaveCSV(double[] array, string fullPath)
        {
            FileInfo fi = new FileInfo(fullPath);
            if (!fi.Directory.Exists)
            {
                fi.Directory.Create();
            }
            using FileStream fs = new FileStream(fullPath, FileMode.Create, FileAccess.Write);
            using StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
            for (int i = 0; i < array.Length; i++)
            {
                // ToString follows the current culture, so a value written with a comma decimal
                // separator, such as 1,5, is quoted as "1,5".
                string str = array[i].ToString();
                str = str.Replace("\"", "\"\"");//"を""にエスケープ
                if (str.Contains(',') || str.Contains('"')
                  || str.Contains('\r') || str.Contains('\n'))
                    //エスケープの必要な文字[,""\r\n]が
                    //含まれていたら、"で囲む
                    str = string.Format("\"{0}\"", str);

                //1列書き込む ("を""にしたものと""で囲んだものを書き込む)
                sw.WriteLine(str);
            }
            sw.Close();
            fs.Close();
        }

        private void Filter(int startNo, int dataNum)
        {
            // The line output grows by the batch, so slicing from startNo for dataNum rows takes
            // exactly the new rows, e.g. 1000 held plus 200 new gives rows 1000 to 1199.
            LineLists.Filter(SourseList);
            
            Task[] tasks = new Task[2];
            var line = new ListDoubleList(TagNum);
            line.AppendRange(LineLists.CalcList.GetRange(startNo, dataNum));

            // The two stages write to separate FilterLists objects, which lets them run at the
            // same time on the same copied line rows.
            tasks[0] = Task.Factory.StartNew(() => {
                FreqLists.Filter(line);
            });
            tasks[1] = Task.Factory.StartNew(() => {
                HarmLists.Filter(line);
            });

            Task.WaitAll(tasks);

            foreach (Task task in tasks)
            {
                task.Dispose();
            }
        }
    }

    /// <summary>
    /// One filter stage: per-tag filter state, a cutoff per tag pair, and the accumulated output of
    /// every tag.
    /// </summary>
    public class FilterLists
    {
        private int tagNum;
        private List<int> cutOffFreq;
        private int sampleRate = 100000;
        /// <summary>
        /// Each tag gets two 12-element w arrays and two x arrays, handed to IirFilter on every
        /// call and kept between calls, so any state the filter keeps in them carries from one
        /// batch to the next and the order of batches matters.
        /// </summary>
        private List<FilterConnectInfo> filterInfo = new List<FilterConnectInfo>();

        public ListDoubleList CalcList { get; set; }

        public double GetCutoff(int tagIndex)
        {
            int elementIndex = tagIndex / 2;
            return cutOffFreq[elementIndex];
        }

        public FilterLists(int tagsCnt, int sampleRate, List<int> cutOffFreq)
        {
            this.tagNum = tagsCnt;
            this.sampleRate = sampleRate;
            this.cutOffFreq = cutOffFreq;
            
            for (int i = 0; i < tagsCnt; i++)
            {
                filterInfo.Add(new FilterConnectInfo()
                                  {
                                      depth = 0,
                                      w = new double[][]{new double[12],new double[12]},
                                      x = new double[][] { new double[12], new double[12] }
                                  });
            }

            CalcList = new ListDoubleList(tagNum);
        }

        public List<double> GetCalcDataList(int tagIndex, int startNo, int dataNum)
        {
            List<double> calcList = CalcList.GetList(tagIndex);

            // Clamps the count to what is stored, e.g. 100 rows, start 90 and dataNum 20 return 10
            // rows; a start at or past the end returns an empty list.
            if (dataNum > calcList.Count - startNo)
            {
                dataNum = calcList.Count - startNo;
            }

            if (startNo >= calcList.Count)
            {
                return new List<double>();
            }

            calcList = calcList.GetRange(startNo, dataNum);

            return calcList;
        }

        public double GetCalcData(int tagIndex, int dataNo)
        {
            List<double> calcList = CalcList.GetList(tagIndex);

            if (dataNo >= calcList.Count)
            {
                return double.NaN;
            }

            return calcList[dataNo];
        }

        public void RemoveOldData(int start)
        {
            // Drops the first start rows from every tag's output.
            CalcList.RemoveRange(0, start);
        }

        public void Filter(ListDoubleList sourse)
        {
            Task<List<double>>[] tasks = new Task<List<double>>[tagNum];
            for (int tagIndex = 0; tagIndex < tagNum; tagIndex++)
            {
                // The input is copied to an array before the task starts; elementIndex picks the
                // cutoff shared by the tag pair.
                double[] inData1 = sourse.DataList[tagIndex].ToArray();
                int elementIndex = tagIndex / 2;
                int tagTmp = tagIndex;
                tasks[tagIndex] = Task.Factory.StartNew<List<double>>(() =>
                {
                    return FilterFun(inData1, inData1.Length, sampleRate, tagTmp, cutOffFreq[elementIndex]);
                });
            }
            Task.WaitAll(tasks);

            for (int tagIndex = 0; tagIndex < tasks.Length; tagIndex++)
            {
                // Results are appended in tag order after every task has finished, so CalcList is
                // only changed on the calling thread.
                CalcList.AppendRange(tagIndex, tasks[tagIndex].Result);
                tasks[tagIndex].Dispose();
            }
        }

        private List<double> FilterFun(double[] inData, int dataNum, int sampleRate, int chIndex, int cutOffFreq)
        {
            double[] outData;
            outData = new double[dataNum];
            // A cutoff of zero or less skips the filter and copies the input, leaving that tag's
            // stored filter state unchanged.
            if (cutOffFreq > 0)
            {
                PQAnalyzerProxy.IirFilter(inData, dataNum, sampleRate, (ushort)IIR_FILTER_TYPE.IIR_FILTER_LOWPASS,
                    (uint)cutOffFreq, 0u, outData,
                    filterInfo[chIndex].w[0], filterInfo[chIndex].w[1],
                    filterInfo[chIndex].x[0], filterInfo[chIndex].x[1]);
            }
            else
            {
                Array.Copy(inData, outData, dataNum);
            }

            return outData.ToList();
        }
    }

    /// <summary>
    /// Keeps one list of doubles per tag, with rows addressed by position within each list.
    /// </summary>
    public class ListDoubleList
    {
        private int tagNum;

        public ListDoubleList(int tagsCnt)
        {
            tagNum = tagsCnt;
            DataList = new List<List<double>>();

            for (int i = 0; i < tagsCnt; i++)
            {
                DataList.Add(new List<double>());
            }
        }

        public List<List<double>> DataList { get; set; }

        public int DataNum
        {
            get
            {
                // Uses tag 0's count as the row count for all tags; zero tags give 0.
                if (tagNum > 0 && DataList[0] != null)
                {
                    return DataList[0].Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public List<double> GetCalcDataList(int tagIndex, int startNo, int dataNum)
        {
            //CS開始Noからの差分を利用
            return DataList[tagIndex].GetRange(startNo, dataNum);
        }

        public List<double> GetList(int tagIndex)
        {
            return DataList[tagIndex];
        }

        public void AppendData(int tagIndex, double val)
        {
            DataList[tagIndex].Add(val);
        }

        public void AppendRange(int tagIndex, List<double> list)
        {
            DataList[tagIndex].AddRange(list);
        }

        public void AppendRange(ListDoubleList range)
        {
            // When the tag counts differ, nothing is appended and no error is raised.
            if (tagNum == range.DataList.Count)
            {
                for (int tagIndex = 0; tagIndex < tagNum; tagIndex++)
                {
                    DataList[tagIndex].AddRange(range.DataList[tagIndex]);
                }
            }
        }

        public ListDoubleList GetRange(int start, int dataNum)
        {
            ListDoubleList tmp = new ListDoubleList(tagNum);

            for (int tagIndex = 0; tagIndex < tagNum; tagIndex++)
            {
                // Each tag's range is a new list, so the result shares no list with this object.
                tmp.DataList[tagIndex] = DataList[tagIndex].GetRange(start, dataNum);
            }

            return tmp;
        }

        public void RemoveRange(int startNo, int dataNum)
        {
            for (int tagIndex = 0; tagIndex < DataList.Count; tagIndex++)
            {
                DataList[tagIndex].RemoveRange(startNo, dataNum);
            }
        }
    }
}
