namespace MelviRix.Power.Base
{
    /// <summary>
    /// The analysis settings that ElementDataSourse.SetSourseData reads.
    /// </summary>
    public class AnalyzeParam
    {
        public IECFreqModes IecFreqMode { get; set; }

        public bool IsIECMode { get; set; }

        /// <summary>
        /// The analyze interval in ms.
        /// </summary>
        public int AnalyzeInterval { get; set; }
    }
}
