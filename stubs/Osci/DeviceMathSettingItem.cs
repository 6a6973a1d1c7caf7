// Stand-in for the maker's MelviRix.Osci library, which can't be had: one user-defined math channel
// of the device, with the members this library sets.
namespace MelviRix.Osci
{
    public class DeviceMathSettingItem
    {
        public string Channel { get; set; }

        public bool IsUsed { get; set; }

        public double Max { get; set; }

        public double Min { get; set; }

        public string TagNo { get; set; }

        public string TagComment { get; set; }

        public string Unit { get; set; }

        public string Expression { get; set; }

        public int DeciPos { get; set; }
    }
}
