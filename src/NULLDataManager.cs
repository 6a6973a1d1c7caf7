/*
 * A single shared instance accumulates, for each data-provider tag, the mean of its first million
 * status-0 samples, reading new samples each time PreparNULLData runs. Setup must come first,
 * because it stores the provider and sizes the arrays. IsNullReady marks each finished tag, and
 * IsReady turns true once all tags are finished. NullData holds running sums until a tag finishes
 * and its mean afterwards.
 */
using System;
using System.Linq;
using MelviRix.Data.Core;

namespace MelviRix.Power.Base
{
    public class NULLDataManager
    {
        private static NULLDataManager _instance = new NULLDataManager();

        public static NULLDataManager Instance
        {
            get
            {
                return _instance;
            }
        }

        private const int NullAnalyzeTime = 10;
        private int[] NullAnalyzeNum;
        public bool[] IsNullReady;

        public bool IsNullOn;

        public bool IsReady;

        public double[] NullData;

        private IDataProvider provider;

        private int TagNum;

        /// <summary>
        /// Number of samples per tag after which that tag's sum is turned into a mean.
        /// </summary>
        long max = 1000000;

        /// <summary>
        /// The next sample number to read; every sample below it has already been scanned for all
        /// tags.
        /// </summary>
        long NextNo; 

        private NULLDataManager()
        {
            NullData = null;
            IsNullReady = null;
            NullAnalyzeNum = null;
            IsNullOn = false;
        }

        /// <summary>
        /// Resizes every array to the provider's TagNum, clears readiness and reads again from
        /// sample 0. Call it again if the tag count changes.
        /// </summary>
        public void Setup(IDataProvider provider)
        {
            this.provider = provider;
            TagNum = provider.TagNum;
            NullData = new double[TagNum];
            IsNullReady = new bool[TagNum];
            NullAnalyzeNum = new int[TagNum];
            for (int i = 0; i < TagNum; ++i)
            {
                IsNullReady[i] = false;
                NullAnalyzeNum[i] = 0;
                NullData[i] = 0;
            }
            IsReady = false;
            IsNullOn = false;
            NextNo = 0;
        }

        /// <summary>
        /// 零线打开
        /// </summary>
        /// <param name="status"></param>
        public void SetNull(bool status)
        {
            IsNullOn = status;
        }

        /// <summary>
        /// 零线是否打开
        /// </summary>
        /// <returns></returns>
        public bool GetNull()
        {
            return IsNullOn;
        }

        /// <summary>
        /// 整理零线数据
        /// </summary>
        public void PreparNULLData()
        {

            if (IsReady == false)
            {
                // Only samples added to the provider since the last call are read. Example: NextNo
                // 200 with provider.NextNo 500 reads samples 200 to 499 for every tag, then NextNo
                // becomes 500.
                int CalcCount = (int)(provider.NextNo - NextNo);
                if (CalcCount > 0)
                {
                    for (int i = 0; i < TagNum; ++i)
                    {
                        int tagindex = i;
                        for (long j = NextNo; j < provider.NextNo; ++j)
                        {
                            // The check runs before each read, so a tag is finalized on the first
                            // pass after its count reaches max, and that tag's loop then stops.
                            // Later samples for that tag are not added.
                            if (NullAnalyzeNum[tagindex] >= max && !IsNullReady[tagindex])
                            {
                                NullData[tagindex] = (NullData[tagindex] / NullAnalyzeNum[tagindex]);
                                IsNullReady[tagindex] = true;
                                if (IsNullReady.Count(c => !c) == 0)
                                {
                                    IsReady = true;
                                    break;
                                }
                                break;
                            }
                            ushort status = 0;
                            double tmp = 0;
                            provider.GetData(tagindex, j, ref tmp, ref status);
                            if (status == 0 && !IsNullReady[tagindex])
                            {
                                NullData[tagindex] = NullData[tagindex] + tmp;
                                NullAnalyzeNum[tagindex]++;
                                continue;
                            }
                        }
                    }
                    NextNo += CalcCount;
                }
            }
        }
    }
}
