namespace MelviRix.Power.Base
{
    /// <summary>
    /// Raised by MonitorSetModel with the new rated power in W.
    /// </summary>
    public delegate void RatedPChangedEventHandler(double ratedP);

    /// <summary>
    /// Raised by MonitorSetModel with the new rated voltage.
    /// </summary>
    public delegate void RatedUChangedEventHandler(double ratedU);
}
