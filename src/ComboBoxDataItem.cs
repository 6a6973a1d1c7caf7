namespace MelviRix.Power.Base
{
    /// <summary>
    /// Pairs a display text with its value for a combo box, such as "SigmaA" with the module "S1".
    /// </summary>
    public class ComboBoxDataItem
    {
        public ComboBoxDataItem(string displayString, string dataValue)
        {
            this.DisplayString = displayString;
            this.DataValue = dataValue;
        }

        public string DisplayString { get; private set; }

        public string DataValue { get; private set; }
    }
}
