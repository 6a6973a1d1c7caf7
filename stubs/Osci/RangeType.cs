// Stand-in for the maker's MelviRix.Osci library, which can't be had: the measuring ranges. Each
// name is a three-letter prefix, the number and its unit; the value is the range in mV.
namespace MelviRix.Osci
{
    public enum RangeType
    {
        Auto = 0,
        Rng50mV = 50,
        Rng1V = 1000,
        Rng10V = 10000,
        Rng1000V = 1000000,
        Rng2000V = 2000000
    }
}
