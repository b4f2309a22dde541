namespace JALNOTIA.MSRP
{
    /// <summary>
    /// Result of parsing one swipe: the raw text, which tracks were found, and per-track details,
    /// both created empty so parsers can fill them in place.
    /// </summary>
    public class MagneticCardInfo
    {
        public string Raw { get; set; }
        public CCInfoTrackType TrackType { get; set; }
        public Track01Info Track1 { get; set; } = new Track01Info();
        public Track02Info Track2 { get; set; } = new Track02Info();
    }
}
