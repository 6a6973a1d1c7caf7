namespace MelviRix.Power.Base
{
    /// <summary>
    /// The harmonic group setting that a ConfigChangeEvent reports.
    /// </summary>
    public enum HarmonicSetItem
    {
        IsCalc,
        HMaxOrder,
        ThdFunction,
        Synchronization,
        IPWHCStart,
        IPWHCEnd,
        IPOHCStart,
        IPOHCEnd
    }

    /// <summary>
    /// Raised by HarmonicGroupDataModel with the changed item and its new (clamped) value.
    /// </summary>
    public delegate void ConfigChangeEventHandler(HarmonicSetItem item, bool isIecMode, int sigmaIndex, int value);
}
