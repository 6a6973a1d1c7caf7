// Stand-in for the maker's MelviRix.Data.Core library, which can't be had: sample status codes and
// their display labels.
namespace MelviRix.Data.Core
{
    public enum DataStatus
    {
        /// <summary>
        /// A good sample.
        /// </summary>
        DataEmpty_0 = 0,
        /// <summary>
        /// No sample was acquired under this number.
        /// </summary>
        NoData_1 = 1,
        /// <summary>
        /// The sample is over the range.
        /// </summary>
        OverRange_2 = 2
    }

    public static class DataStatusHelper
    {
        public static string GetStatusLabel(DataStatus status)
        {
            switch (status)
            {
                case DataStatus.NoData_1:
                    return "-----";
                case DataStatus.OverRange_2:
                    return "OL";
                default:
                    return "";
            }
        }
    }
}
