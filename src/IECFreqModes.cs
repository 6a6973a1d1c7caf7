namespace MelviRix.Power.Base
{
    /// <summary>
    /// The nominal frequency of the IEC window: 10 cycles at 50 Hz, 12 at 60 Hz, or either by the
    /// measured frequency.
    /// </summary>
    public enum IECFreqModes
    {
        Freq50Hz,
        Freq60Hz,
        Freq50Hz60Hz
    }
}
