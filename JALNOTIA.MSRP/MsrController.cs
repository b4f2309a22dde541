/*
 * Recognises and parses card reader text. Input counts as card data only if it starts with '%'
 * (track 1) or ';' (track 2). It is complete once it ends with '?' or '?' plus a null character.
 * ParseData splits the text on '?' and parses the first piece according to the leading sentinel. A
 * second piece of 2–40 characters is parsed as track 2.
 */
using System;

namespace JALNOTIA.MSRP
{
    public class MsrController
    {
        private const string Track1Entry = "%";
        private const string Track2Entry = ";";
        private const string TrackEnd = "?";
        private const string TrackEnd2 = "?\0";

        public MsrController()
        {
        }

        public bool IsCardMagneticInfoEntry(string data)
        {
            if (string.IsNullOrWhiteSpace(data)) return false;
            if (!data.StartsWith(Track1Entry) && !data.StartsWith(Track2Entry)) return false;
            return true;
        }

        public bool IsCardMagneticInfoEnd(string data)
        {
            if(!IsCardMagneticInfoEntry(data)) return false;
            if (data.EndsWith(TrackEnd) || data.EndsWith(TrackEnd2)) return true;
            return false;
        }

        public MagneticCardInfo ParseData(string data)
        {
            if(!IsCardMagneticInfoEntry(data)) return null;

            // Carriage returns are removed before Raw is stored and the text is split, so they
            // never end up inside a track piece.
            data = data.Replace("\r", null);
            var ret = new MagneticCardInfo
            {
                Raw = data
            };
            // For "%B1^DOE/J^2512101?;1=2512101?" this yields "%B1^DOE/J^2512101" and
            // ";1=2512101". The empty piece after the final '?' is dropped.
            var tracks = data.Split(TrackEnd[0], StringSplitOptions.RemoveEmptyEntries);
            if (tracks.Length == 0) return ret;
            var len = tracks.Length;

            if (data.StartsWith(Track1Entry))
            {
                ret.Track1.ParseTrack01(tracks[0]);
                ret.TrackType = CCInfoTrackType.Track1;
            }
            else if (data.StartsWith(Track2Entry))
            {
                ret.Track2.ParseTrack02(tracks[0]);
                ret.TrackType = CCInfoTrackType.Track2;
            }

            if (len <= 1) return ret;

            // A piece of length 1, such as a lone "\0" after '?', is skipped. An accepted piece
            // overwrites the Track2 details and Track1.DiscretionaryData.
            if (tracks[1].Length <= 40 && tracks[1].Length > 1)
            {
                ret.Track1.DiscretionaryData = ret.Track2.ParseTrack02(tracks[1]);
                ret.TrackType = CCInfoTrackType.Track1And2;
            }

            return ret;
        }

    }
}
