namespace MelviRix.Power.Base
{
    /// <summary>
    /// The stages of FilterDataModel: the line filter, and the frequency and harmonic filters fed by it.
    /// </summary>
    public enum FilterType
    {
        Line,
        Freq,
        Harm
    }
}
