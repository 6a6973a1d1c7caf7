// Stand-in for the maker's MelviRix.Osci library, which can't be had: the wiring types, under the
// names this library uses.
namespace MelviRix.Osci
{
    public enum WiringType
    {
        Undefined,
        SinglePhase,
        ThreePhase1Wire,
        ThreePhase2Wire,
        ThreePhase3Wire,
        ThreePhase4Wire,
        P1W1,
        P2W1,
        P2W2,
        P3W2_UV,
        P3W3,
        Wiring3a3w2m,
        Wiring3P3ab,
        Wiring3P3bc
    }
}
