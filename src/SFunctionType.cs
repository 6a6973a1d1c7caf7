namespace MelviRix.Power.Base
{
    /// <summary>
    /// The apparent power formula: the voltage and the current value multiplied, as "U_I".
    /// </summary>
    public enum SFunctionType
    {
        Urms_Irms,
        Umn_Imn,
        Udc_Idc
    }
}
