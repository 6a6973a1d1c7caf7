// Stand-in for the maker's MelviRix.Data.Core library, which can't be had: the data provider
// interface of the acquisition device, with the members this library calls.
namespace MelviRix.Data.Core
{
    public interface IDataProvider
    {
        int TagNum { get; }

        /// <summary>
        /// Seconds between two samples.
        /// </summary>
        double Interval { get; }

        /// <summary>
        /// The number of samples acquired so far; data numbers run from 0 to NextNo - 1.
        /// </summary>
        long NextNo { get; }

        TagInfo[] Tags { get; }

        void GetData(int tagIndex, long dataNo, ref double value, ref ushort status);

        void GetData(int tagIndex, long dataNo, ref double value, ref DataStatus status, ref byte validType);
    }

    public class TagInfo
    {
        /// <summary>
        /// "eleNo:func", for example "1:U".
        /// </summary>
        public string tagComment;
    }
}
