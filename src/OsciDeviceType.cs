namespace MelviRix.Power.Base
{
    /// <summary>
    /// The type of the connected acquisition device.
    /// </summary>
    public enum OsciDeviceType
    {
        DL850
    }
}
