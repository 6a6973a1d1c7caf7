namespace MelviRix.Power.Base
{
    /// <summary>
    /// The special tests, named by CommonFunc.GetSpecialTestTypeName.
    /// </summary>
    public enum TestTypes
    {
        VoltageFlick,
        VoltageSwitch,
        CurrentFlick,
        CurrentSwitch,
        HarmonicInPowerRange,
        IEC6100032,
        IEC61000312
    }
}
