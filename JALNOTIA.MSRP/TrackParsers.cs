/*
 * Extension methods that split one track string into fields. Track 1 is sentinel, format code,
 * then '^'-separated PAN, name and trailing data, which are passed to DataUtils. Track 2 is
 * sentinel, PAN, '=', then YYMM expiry, service code and discretionary data; the discretionary
 * data is returned.
 */
using System;
using System.Runtime.CompilerServices;

namespace JALNOTIA.MSRP
{
    public static class TrackParsers
    {
        private static readonly DataUtils DataUtils = new DataUtils();

        public static void ParseTrack01(this Track01Info cardInfoTrack1, string tracks0)
        {
            cardInfoTrack1.Raw = tracks0;
            // Over 79 characters, only Raw is kept.
            if (tracks0.Length > 79) return;

            // Substring(2) skips the sentinel and format code. For example, "%B123^DOE/J^..."
            // gives fields "123", "DOE/J" and so on.
            var fieldsTrack01 = tracks0.Substring(2).Split('^');
            cardInfoTrack1.FormatCode = tracks0[1];
            cardInfoTrack1.PAN = fieldsTrack01[0];
            // Without '^', only the PAN is set.
            if (fieldsTrack01.Length < 2) return;

            DataUtils.SetNameData(ref cardInfoTrack1, fieldsTrack01[1]);
            DataUtils.SetDiscretionaryData(ref cardInfoTrack1, fieldsTrack01);
        }

        public static string ParseTrack02(this Track02Info cardInfoTrack2, string tracks1)
        {
            cardInfoTrack2.Raw = tracks1;
            var fieldsTrack02 = tracks1.Substring(1).Split('=');

            cardInfoTrack2.PAN = fieldsTrack02[0];

            // For "2512101xyz" after '=', this gives December 2025, service code "101" and
            // returned data "xyz".
            int year = Convert.ToInt16(fieldsTrack02[1].Substring(0, 2)) + 2000;
            short month = Convert.ToInt16(fieldsTrack02[1].Substring(2, 2));

            cardInfoTrack2.ExpirationDate = new DateTime(year, month, 1);
            cardInfoTrack2.ServiceCode = fieldsTrack02[1].Substring(4, 3);
            return fieldsTrack02[1].Substring(7);
        }



    }
}
