/*
 * Bit flags for which magnetic stripe tracks were read; Track1And2 sets both bits.
 */
namespace JALNOTIA.MSRP
{
    public enum CCInfoTrackType
    {
        None = 0,
        Track1 = 1 << 0,
        Track2 = 1 << 1,
        Track1And2 = Track1 | Track2,
    }
}
