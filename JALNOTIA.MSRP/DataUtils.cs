/*
 * Helpers that fill a Track01Info from a track 1 string already split on '^'. The name field is
 * turned from surname/first order into "first last". Expiry is read as YYMM. Service code and
 * discretionary data are taken by position, depending on how many fields the split produced.
 */
using System;

namespace JALNOTIA.MSRP
{
    internal class DataUtils
    {
        internal void SetNameData(ref Track01Info cardInfoTrack1, string nameInfo)
        {
            cardInfoTrack1.Name = nameInfo;
            // For "DOE/JOHN " this gives LastName "DOE", FirstName "JOHN" and Name "JOHN DOE".
            // With no '/', FirstName stays empty and Name starts with a space.
            var names = cardInfoTrack1.Name.Split('/');
            cardInfoTrack1.LastName = names[0].Trim();
            cardInfoTrack1.FirstName = string.Empty;
            if (names.Length > 1)
            {
                cardInfoTrack1.FirstName = names[1].Trim();
            }

            cardInfoTrack1.Name = $"{cardInfoTrack1.FirstName} {cardInfoTrack1.LastName}";
        }

        internal DateTime ExpirationDate(string date)
        {
            // For "2512" this gives year 2025 and month 12. Non-digits make Convert throw, and a
            // month outside 1–12 makes the DateTime constructor throw.
            int year = Convert.ToInt16(date.Substring(0, 2)) + 2000;
            short month = Convert.ToInt16(date.Substring(2, 2));
            return new DateTime(year, month, 1);
        }

        internal void SetDiscretionaryData(ref Track01Info cardInfoTrack1, string[] fieldsTrack01)
        {
            // Expiry and service code are reset first, so a layout that does not set them leaves
            // defaults instead of earlier values.
            cardInfoTrack1.ExpirationDate = new DateTime();
            cardInfoTrack1.ServiceCode = null;
            // With three fields, the third holds YYMM, a three-digit service code, then
            // discretionary data. For example, "2512101xyz" gives service code "101" and data
            // "xyz".
            if (fieldsTrack01.Length == 3)
            {
                cardInfoTrack1.ExpirationDate = this.ExpirationDate(fieldsTrack01[2]);
                cardInfoTrack1.ServiceCode = fieldsTrack01[2].Substring(4, 3);
                cardInfoTrack1.DiscretionaryData = fieldsTrack01[2].Substring(7);
            }
            else if (fieldsTrack01.Length == 4)
            {
                // With four fields, a third field longer than one character is read as expiry.
                // Otherwise the fourth field is stored as the service code.
                if (fieldsTrack01[2].Length > 1)
                {
                    cardInfoTrack1.ExpirationDate = this.ExpirationDate(fieldsTrack01[2]);
                }
                else
                {
                    cardInfoTrack1.ServiceCode = fieldsTrack01[3];
                }
                cardInfoTrack1.DiscretionaryData = fieldsTrack01[3];
            }
            else if (fieldsTrack01.Length == 5)
            {
                cardInfoTrack1.DiscretionaryData = fieldsTrack01[4];
            }
        }
    }
}
