// Stand-in for the acquisition device behind MelviRix.Data.Core's IDataProvider; the device itself
// is not rebuilt. It serves the samples it is given, per tag, at a fixed interval; NextNo is the
// count acquired so far on every tag. Reads may come from several threads at once.
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace MelviRix.Data.Core
{
    public class StandInDataProvider : IDataProvider
    {
        private readonly ReaderWriterLockSlim lockObject = new ReaderWriterLockSlim();
        private readonly List<double>[] values;
        private readonly List<DataStatus>[] statuses;

        public StandInDataProvider(double interval, params string[] tagComments)
        {
            this.Interval = interval;
            this.Tags = tagComments.Select(c => new TagInfo { tagComment = c }).ToArray();
            this.values = tagComments.Select(c => new List<double>()).ToArray();
            this.statuses = tagComments.Select(c => new List<DataStatus>()).ToArray();
        }

        public int TagNum
        {
            get { return this.Tags.Length; }
        }

        public double Interval { get; private set; }

        public TagInfo[] Tags { get; private set; }

        public long NextNo
        {
            get
            {
                this.lockObject.EnterReadLock();
                try
                {
                    return this.values.Length == 0 ? 0 : this.values.Min(v => v.Count);
                }
                finally
                {
                    this.lockObject.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Acquires samples for one tag, all with the given status.
        /// </summary>
        public void Acquire(int tagIndex, IEnumerable<double> samples, DataStatus status = DataStatus.DataEmpty_0)
        {
            this.lockObject.EnterWriteLock();
            try
            {
                int count = this.values[tagIndex].Count;
                this.values[tagIndex].AddRange(samples);
                this.statuses[tagIndex].AddRange(Enumerable.Repeat(status, this.values[tagIndex].Count - count));
            }
            finally
            {
                this.lockObject.ExitWriteLock();
            }
        }

        public void GetData(int tagIndex, long dataNo, ref double value, ref ushort status)
        {
            DataStatus dataStatus = DataStatus.DataEmpty_0;
            byte validType = 0;
            this.GetData(tagIndex, dataNo, ref value, ref dataStatus, ref validType);
            status = (ushort)dataStatus;
        }

        /// <summary>
        /// A number not acquired yet gives NaN with NoData_1. validType is left as given.
        /// </summary>
        public void GetData(int tagIndex, long dataNo, ref double value, ref DataStatus status, ref byte validType)
        {
            this.lockObject.EnterReadLock();
            try
            {
                if (dataNo < 0 || dataNo >= this.values[tagIndex].Count)
                {
                    value = double.NaN;
                    status = DataStatus.NoData_1;
                    return;
                }
                value = this.values[tagIndex][(int)dataNo];
                status = this.statuses[tagIndex][(int)dataNo];
            }
            finally
            {
                this.lockObject.ExitReadLock();
            }
        }
    }
}
