/*
 * Turns raw card input (a typed card number, a swiped magnetic-stripe string or hex EMV TLV data)
 * into a CreditCards.CreditCardInfo, and exposes the smaller parsers it is built from. CreditCard
 * picks a path by the input's shape. Hex TLV goes to the EMV tag parser. Text with track
 * punctuation goes through ParseMagstripe, which rewrites many reader layouts into a "%B...?"
 * track 1 followed by a ";...=...?" track 2. ParseName, ParseCardNumber and ParseExpiration then
 * read fields from that normalized text, while ParseMagstripe itself relies on ValidTrack1 and
 * ParseCardNumber to choose and cross-check tracks. Separate helpers read KSN text for PIN data
 * and classify fleet cards by the first six characters of the card number, sharing one lazily
 * built regex behind a lock.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace xCore.solvodexParse
{
    [StandardModule]
    public static class solvodexParse
    {
        /// <summary>
        /// Guards the one-time creation of mcFleetRegex so that concurrent callers of
        /// GetFleetCardType build it at most once.
        /// </summary>
        private static readonly object mcFleetRegexLock = new object();
        /// <summary>
        /// Stays null until the first GetFleetCardType call that reaches the regex check, which
        /// creates it under mcFleetRegexLock.
        /// </summary>
        private static Regex mcFleetRegex;

        /// <summary>
        /// Returns card info built from raw input, or throws InvalidValueException when no usable
        /// card number, expiration (for non-gift cards) or length can be obtained. Input that trims
        /// to nothing returns an object with only GiftBINs set.
        /// </summary>
        public static CreditCards.CreditCardInfo CreditCard(string magstripeOrCardNumber, bool isMagstripeField, bool keepInvalidTrack2 = false, bool isGiftCommand = false, string giftBINs = "", bool skipLuhnCheck = false)
        {
            CreditCards.CreditCardInfo cardInfo = new CreditCards.CreditCardInfo();
            cardInfo.GiftBINs = giftBINs;
            CreditCards.CreditCardInfo creditCard;
            // The lambda reads cardInfo when it is called, not when it is created, so IsGiftBIN
            // sees whatever fields have been filled by that point; a true isGiftCommand
            // short-circuits it.
            Func<bool> isGiftCard = () => isGiftCommand || cardInfo.IsGiftBIN();
            string fieldName = (isMagstripeField ? "Trackdata" : "Card");
            string cardData = solvodexCore.Nz(magstripeOrCardNumber, "").Trim();
            // Masked input (five asterisks, or five x's in any case) is flagged first. The flag
            // later keeps the masking characters in the card number and skips the minimum-length
            // check.
            if (cardData.Contains("*****") || cardData.Contains("xxxxx", StringComparison.OrdinalIgnoreCase))
            {
                cardInfo.Encrypted = true;
            }
            if (cardData.IsNullOrEmpty())
            {
                creditCard = cardInfo;
            }
            else
            {
                // The EMV test uses the untrimmed original argument. Hex TLV is decoded, nested
                // templates are flattened into one tag dictionary, and fields are read by tag.
                if (solvodexParse.IsEMVTLVData(magstripeOrCardNumber))
                {
                    solvodexDictionary tags = EMV.FlattenNestedTags(EMV.ParseTags(magstripeOrCardNumber.HexToBytes(), 0, ""));
                    cardInfo.CardNumber = tags.TryGetValue("5a");
                    // A missing card-number tag is the only EMV case that throws; missing track,
                    // expiration or name tags leave those fields as returned by TryGetValue.
                    if (cardInfo.CardNumber.IsNullOrEmpty())
                    {
                        throw new InvalidValueException(string.Format("Invalid {0}", fieldName));
                    }
                    cardInfo.MagStripe = tags.TryGetValue("57");
                    string expiration = tags.TryGetValue("5f24");
                    // Rearranges the year-first EMV expiration into the month-then-year order that
                    // ParseExpiration produces for swiped cards.
                    cardInfo.Exp_FourDigit = expiration.xMid(3, 2) + expiration.xLeft(2);
                    cardInfo.Name = tags.TryGetValue("5f20");
                    // Five c's in any case inside the DFEF5B value also mark the card as
                    // encrypted.
                    if (tags.TryGetValue("DFEF5B").Contains("ccccc", StringComparison.OrdinalIgnoreCase))
                    {
                        cardInfo.Encrypted = true;
                    }
                }
                else if (solvodexParse.IsMagstripe(cardData))
                {
                    // Swipe text shorter than 15 characters is rejected before any parsing, with
                    // its length in the message.
                    if (cardData.Length < 15)
                    {
                        throw new InvalidValueException(solvodexCore.F("Invalid {0} (Length={1})", new object[] { fieldName, solvodexCore.Nz(cardData.Length, "") }));
                    }
                    // The name is read from the raw text while its '^'-delimited name field is
                    // still present. ParseName also sets ContactlessTemp when that field is just
                    // "/".
                    cardInfo.Name = solvodexParse.ParseName(cardData, ref cardInfo.ContactlessTemp);
                    // From here on cardData is the normalized track text, so the card number, the
                    // expiration and the stored MagStripe all come from the same tracks.
                    cardData = solvodexParse.ParseMagstripe(cardData, keepInvalidTrack2, skipLuhnCheck, isGiftCommand);
                    cardInfo.CardNumber = solvodexParse.ParseCardNumber(cardData);
                    cardInfo.Exp = solvodexParse.ParseExpiration(cardData);
                    cardInfo.MagStripe = cardData;
                    // ParseExpiration returns "Invalid" only when an '=' is present but too few
                    // characters follow it and no usable track 1 exists. An empty result is not
                    // treated as an error here.
                    if (Operators.CompareString(cardInfo.Exp, "Invalid", true) == 0)
                    {
                        // Gift cards tolerate a bad expiration by dropping the stored track data
                        // instead of throwing.
                        if (isGiftCard())
                        {
                            cardInfo.MagStripe = "";
                        }
                        else
                        {
                            throw new InvalidValueException(solvodexCore.F("Invalid {0}", new object[] { fieldName }));
                        }
                    }
                    if (cardInfo.CardNumber.IsNullOrEmpty())
                    {
                        throw new InvalidValueException(string.Format("Invalid {0}", fieldName));
                    }
                }
                else if (!cardInfo.Encrypted)
                {
                    // Typed unmasked numbers keep only their digits, so "1234 5678-9012 3456"
                    // becomes sixteen digits. Masked input keeps every character so that the
                    // masking survives.
                    cardInfo.CardNumber = Regex.Replace(cardData, "[^0-9]", "").Trim();
                }
                else
                {
                    cardInfo.CardNumber = cardData.Trim();
                }
                // Removes '%' and the listed lower-case words. The matching is case-sensitive, so
                // "VISA" would stay and then count toward the length.
                cardInfo.CardNumber = cardInfo.CardNumber.Replace("%", "").Replace("visa", "").Replace("master", "").Replace("amex", "").Replace("discover", "");
                int length = cardInfo.CardNumber.Length;
                // Unmasked numbers must be 13 to 19 characters, although gift cards may be
                // shorter. For example, a 12-digit non-gift number throws "Invalid Card Length
                // (12)". A masked number over 19 characters is blanked without an error.
                if (!cardInfo.Encrypted)
                {
                    if (length < 13 && !isGiftCard())
                    {
                        throw new InvalidValueException(solvodexCore.F("Invalid Card Length ({0})", new object[] { solvodexCore.Nz(length, "") }));
                    }
                    if (length > 19)
                    {
                        cardInfo.CardNumber = "";
                        throw new InvalidValueException(solvodexCore.F("Invalid Card Length ({0})", new object[] { solvodexCore.Nz(length, "") }));
                    }
                }
                else if (length > 19)
                {
                    cardInfo.CardNumber = "";
                }
                creditCard = cardInfo;
            }
            return creditCard;
        }

        /// <summary>
        /// Only text containing '=' is changed. Every ASCII letter anywhere is removed, not just at
        /// the end, and a string starting with ';' gets a closing '?' if it lacks one. For example,
        /// ";123=456M" becomes ";123=456?".
        /// </summary>
        public static string RemoveCharsFromMagstripeEnd(string magstripe)
        {
            if (solvodexCore.Nz(magstripe, "").Split('=', StringSplitOptions.None).Length > 1)
            {
                magstripe = Regex.Replace(magstripe, "[a-zA-Z]", "").Trim();
                if (Operators.CompareString(Strings.Right(magstripe, 1), "?", true) != 0 && Operators.CompareString(Strings.Left(magstripe, 1), ";", true) == 0)
                {
                    magstripe += "?";
                }
            }
            return magstripe;
        }

        /// <summary>
        /// Reads the name from the second '^' piece and needs at least three pieces, otherwise it
        /// returns "". A piece with no letters also gives "". Contactless is only ever set to true,
        /// when the trimmed piece is exactly "/", and is never reset by this method.
        /// </summary>
        public static string ParseName(string magstripe, [Optional, DefaultParameterValue(false)] ref bool Contactless)
        {
            string name;
            string[] parts = solvodexCore.Nz(magstripe, "").Split('^', StringSplitOptions.None);
            if (parts.Length >= 3)
            {
                if (Operators.CompareString(parts[1].Trim(), "/", true) == 0)
                {
                    Contactless = true;
                }
                if (Operators.CompareString(Regex.Replace(parts[1], "[^a-zA-Z]", ""), "", true) != 0)
                {
                    // Track 1 stores the name surname first, separated by '/', so reversing the
                    // parts and joining them with spaces turns "LAST/FIRST" into "FIRST LAST".
                    string[] nameParts = parts[1].Split('/', StringSplitOptions.None).Reverse().ToArray();
                    Converter<string, string> converter = new Converter<string, string>((string text) => {
                        return text.Trim();
                    });
                    name = solvodexExtensions.ToJoin(Array.ConvertAll(nameParts, converter), " ").Trim();
                }
                else
                {
                    name = "";
                }
            }
            else
            {
                name = "";
            }
            return name;
        }

        /// <summary>
        /// Extracts the card number from track 1, track 2 or bare digits, returning "" when nothing
        /// qualifies. Unmasked results are limited to digits and must be 13 to 19 long.
        /// </summary>
        public static string ParseCardNumber(string magstripe)
        {
            magstripe = magstripe.Trim();
            string clean = null;
            // The '=' test applies only to text not starting "%B", while a leading ';' always
            // takes this branch. The number is the part before '=' in the piece after the first
            // ';', or in the whole string when there is no ';'.
            if (magstripe.Contains("=") && !magstripe.StartsWith("%B", StringComparison.OrdinalIgnoreCase) || magstripe.StartsWith(";"))
            {
                clean = solvodexCore.Nz(magstripe.Split(';', StringSplitOptions.None).ElementAtOrDefault(1), magstripe.Split(';', StringSplitOptions.None).LastOrDefault<string>()).Split('=', StringSplitOptions.None).FirstOrDefault<string>();
            }
            else if (magstripe.StartsWith("%B", StringComparison.OrdinalIgnoreCase) || magstripe.Contains("^"))
            {
                // For track 1 the number is everything before the first '^', with the "%B" lead-in
                // dropped by starting at the third character.
                clean = magstripe.Split('^', StringSplitOptions.None).FirstOrDefault<string>();
                if (clean.StartsWith("%B", StringComparison.OrdinalIgnoreCase))
                {
                    clean = Strings.Mid(clean, 3);
                }
            }
            else if (!solvodexCore.IsNumeric_0to9(magstripe) || !solvodexValidate.CreditCard.LuhnCheck(magstripe))
            {
                if (!magstripe.Contains("81."))
                {
                    return "";
                }
                clean = magstripe.Replace("81.", "");
            }
            else
            {
                clean = magstripe;
            }
            // The masking test looks at the whole input. Masked text returns the extracted piece
            // as it is, skipping the digit filter and the length limits.
            if (solvodexParse.Encrypted(magstripe))
            {
                return clean;
            }
            // For example, ";1234567890123=2512101?" reaches this point as "1234567890123", which
            // is 13 digits and accepted. A 12-digit or 20-digit result returns "".
            clean = Regex.Replace(clean, "[^0-9]", "");
            if (clean.Length < 13)
            {
                return "";
            }
            if (clean.Length > 19)
            {
                return "";
            }
            return clean;
        }

        public static string GetTrack1(string magstripe)
        {
            // The input is normalized first, so track 1 comes before the first ';' and still ends
            // with its '?'. That first piece is returned only if it passes ValidTrack1.
            magstripe = solvodexParse.ParseMagstripe(magstripe, false, false, false);
            string[] tracks = Strings.Split(magstripe.Trim(), ";", -1, Microsoft.VisualBasic.CompareMethod.Text);
            if (tracks.Count<string>() < 1)
            {
                return "";
            }
            if (!solvodexParse.ValidTrack1(tracks[0]))
            {
                return "";
            }
            return tracks[0];
        }

        public static string GetTrack2(string magstripe)
        {
            // After normalization, a single piece is tried as track 2 on its own; otherwise the
            // piece after the first ';' is tried. Anything failing ValidTrack2 gives "".
            magstripe = solvodexParse.ParseMagstripe(magstripe, false, false, false);
            string[] tracks = Strings.Split(magstripe.Trim(), ";", -1, Microsoft.VisualBasic.CompareMethod.Text);
            switch (tracks.Count<string>())
            {
                case 0:
                    {
                        return "";
                    }
                case 1:
                    {
                        if (!solvodexParse.ValidTrack2(tracks[0]))
                        {
                            break;
                        }
                        return tracks[0];
                    }
                default:
                    {
                        if (!solvodexParse.ValidTrack2(tracks[1]))
                        {
                            break;
                        }
                        return tracks[1];
                    }
            }
            return "";
        }

        /// <summary>
        /// Returns the expiration as MMYY from track 2 (four characters after '='), falling back to
        /// track 1. It returns "Invalid" or "" for different failures, and CreditCard distinguishes
        /// between them.
        /// </summary>
        public static string ParseExpiration(string magstripe)
        {
            string expiration;
            magstripe = solvodexParse.ParseMagstripe(magstripe, false, false, false);
            if (magstripe.ToUpper().Contains("="))
            {
                // IndexOf counts from zero and Mid counts from one, so adding 2 starts at the
                // first character after '='. For example, "1234567890123=2512101" yields "2512".
                expiration = Strings.Mid(magstripe, magstripe.IndexOf("=", StringComparison.OrdinalIgnoreCase) + 2, 4);
                if (expiration.Length < 4)
                {
                    // Too few characters follow '='. This can be recovered only from a well-formed
                    // track 1 with exactly two '^'; otherwise the method returns "Invalid".
                    if (!magstripe.ToUpper().StartsWith("%B", StringComparison.OrdinalIgnoreCase) || solvodexCore.InStrCount(magstripe, "^") != 2)
                    {
                        return "Invalid";
                    }
                    expiration = Strings.Mid(magstripe.Split('^', StringSplitOptions.None).LastOrDefault<string>(), 1, 4);
                }
                // Non-digit or short values give "" rather than "Invalid".
                if (expiration.Length != 4 || !solvodexCore.IsNumeric_0to9(expiration))
                {
                    return "";
                }
                // Swaps the YYMM of the track into MMYY, so "2512" becomes "1225".
                expiration = Strings.Mid(expiration, 3, 2) + Strings.Mid(expiration, 1, 2);
            }
            else if (magstripe.ToUpper().StartsWith("%B", StringComparison.OrdinalIgnoreCase) && solvodexCore.InStrCount(magstripe, "^") == 2)
            {
                // Track-1-only data: the expiration is the first four characters of the last '^'
                // piece.
                expiration = Strings.Mid(magstripe.Split('^', StringSplitOptions.None).LastOrDefault<string>(), 1, 4);
                if (expiration.Length != 4 || !solvodexCore.IsNumeric_0to9(expiration))
                {
                    return "";
                }
                expiration = Strings.Mid(expiration, 3, 2) + Strings.Mid(expiration, 1, 2);
            }
            else
            {
                return "";
            }
            return expiration;
        }

        /// <summary>
        /// Returns the three-digit service code that follows the four expiration digits, or "" when
        /// none is found. Unlike ParseExpiration, it does not normalize its input first.
        /// </summary>
        public static string ParseServiceCode(string magstripe)
        {
            string result;
            if (magstripe.ToUpper().Contains("="))
            {
                // Adding 6 to the zero-based '=' index, as a one-based Mid start, skips the '='
                // and four expiration digits. For example, "...=2512101" gives "101".
                string serviceCode = Strings.Mid(magstripe, magstripe.IndexOf("=", StringComparison.OrdinalIgnoreCase) + 6, 3);
                if (serviceCode.Length < 3)
                {
                    if (!magstripe.ToUpper().StartsWith("%B", StringComparison.OrdinalIgnoreCase) || solvodexCore.InStrCount(magstripe, "^") != 2)
                    {
                        return "";
                    }
                    // In track 1 the service code follows the four-digit expiration in the last
                    // '^' piece, so it starts at the fifth character.
                    serviceCode = Strings.Mid(magstripe.Split('^', StringSplitOptions.None).LastOrDefault<string>(), 5, 3);
                }
                if (serviceCode.Length != 3 || !solvodexCore.IsNumeric_0to9(serviceCode))
                {
                    result = "";
                }
                else
                {
                    result = serviceCode;
                }
            }
            else if (magstripe.ToUpper().StartsWith("%B", StringComparison.OrdinalIgnoreCase) && solvodexCore.InStrCount(magstripe, "^") == 2)
            {
                string serviceCode = Strings.Mid(magstripe.Split('^', StringSplitOptions.None).LastOrDefault<string>(), 5, 3);
                if (serviceCode.Length != 3 || !solvodexCore.IsNumeric_0to9(serviceCode))
                {
                    result = "";
                }
                else
                {
                    result = serviceCode;
                }
            }
            else
            {
                result = "";
            }
            return result;
        }

        public static bool IsEMVServiceCode(this string magstripe)
        {
            // Returns true when the service code starts with 2 or 6. Input with no parsable
            // service code yields an empty first digit and therefore false.
            string firstDigit = solvodexParse.ParseServiceCode(magstripe).xLeft(1);
            return Operators.CompareString(firstDigit, "2", true) == 0 || Operators.CompareString(firstDigit, "6", true) == 0;
        }

        /// <summary>
        /// Cuts the text at its last '?' and drops that '?' and anything after it. A string whose
        /// last '?' is its very first character is returned unchanged, because index 0 is treated
        /// as "no '?' found".
        /// </summary>
        public static string CleanEMVTrackData(string singleTrackData)
        {
            string result;
            if (singleTrackData.IsNullOrEmpty())
            {
                result = "";
            }
            else
            {
                int endIndex = 0;
                if (singleTrackData.Contains("?"))
                {
                    endIndex = singleTrackData.LastIndexOf("?", StringComparison.OrdinalIgnoreCase);
                }
                if (endIndex != 0)
                {
                    singleTrackData = singleTrackData.Substring(0, endIndex);
                }
                result = singleTrackData;
            }
            return result;
        }

        public static string xTag57ToMagstripe(string xTag57)
        {
            // Every 'D' becomes the track 2 '=' separator and every 'F' is removed, so
            // "1234567890123D2512F" becomes "1234567890123=2512". The replacements apply to all
            // occurrences and are case-sensitive.
            return xTag57.Replace("D", "=").Replace("F", "");
        }

        public static string xTag99ToDukpt(string xTag99)
        {
            // Empty input, or null, which CompareString treats as empty, returns "" without
            // decoding. Any other value is read as hex and converted to ASCII text.
            if (Operators.CompareString(xTag99, "", true) == 0)
            {
                return "";
            }
            return solvodexExtensions.HexToAscii(xTag99);
        }

        /// <summary>
        /// Rewrites swipe text from many reader formats into "%B...?" track 1 and/or track 2 text.
        /// The steps below run in order, each on the previous result, so moving one can change what
        /// later checks see. Null or empty input gives "". It throws when the two tracks carry
        /// different card numbers.
        /// </summary>
        public static string ParseMagstripe(string data, bool keepInvalidTrack2 = false, bool skipLuhnCheck = false, bool isGiftCommand = false)
        {
            string result;
            if (data.IsNullOrEmpty())
            {
                result = "";
            }
            else
            {
                // Maps the accented vowels to '^' plus the plain vowel and the listed character to
                // ';' before any other test looks at the separators.
                data = Strings.Replace(data, "Ê", "^E", 1, -1, Microsoft.VisualBasic.CompareMethod.Text);
                data = Strings.Replace(data, "Â", "^A", 1, -1, Microsoft.VisualBasic.CompareMethod.Text);
                data = Strings.Replace(data, "Î", "^I", 1, -1, Microsoft.VisualBasic.CompareMethod.Text);
                data = Strings.Replace(data, "Ô", "^O", 1, -1, Microsoft.VisualBasic.CompareMethod.Text);
                data = Strings.Replace(data, "Û", "^U", 1, -1, Microsoft.VisualBasic.CompareMethod.Text);
                data = Strings.Replace(data, "ף", ";", 1, -1, Microsoft.VisualBasic.CompareMethod.Text);
                // Swipes that EncryptedSwipe recognizes skip every later rewrite and are returned
                // trimmed after the character substitutions.
                if (!solvodexParse.EncryptedSwipe(data))
                {
                    if (data.Contains("?^;"))
                    {
                        data = data.Replace("?^;", "?;");
                    }
                    string mid = solvodexExtensions.xMid(data, 2, data.Length - 2);
                    // A ";...?" string with no '=' whose middle, as taken by xMid, is all digits
                    // is returned unchanged.
                    if (solvodexCore.IsNumeric_0to9(mid) && !data.Contains('=') && data.StartsWith(";", StringComparison.OrdinalIgnoreCase) && data.EndsWith("?", StringComparison.OrdinalIgnoreCase))
                    {
                        return data;
                    }
                    if (data.StartsWith("5B", StringComparison.OrdinalIgnoreCase))
                    {
                        data = string.Concat("%B", Strings.Mid(data, 3));
                    }
                    // The "%?" and "%E?" lead-ins are removed along with their '?', so the text
                    // then starts at whatever track follows.
                    if (data.StartsWith("%?", StringComparison.OrdinalIgnoreCase))
                    {
                        data = Strings.Mid(data, 3);
                    }
                    if (data.StartsWith("%E?", StringComparison.OrdinalIgnoreCase))
                    {
                        data = Strings.Mid(data, 4);
                    }
                    if (data.StartsWith("+%B", StringComparison.OrdinalIgnoreCase))
                    {
                        data = Strings.Mid(data, 2);
                    }
                    // Removes a '+' or space sitting right after "%B", turning "%B 1234^..." into
                    // "%B1234^...".
                    if (data.StartsWith("%B+", StringComparison.OrdinalIgnoreCase) || data.StartsWith("%B ", StringComparison.OrdinalIgnoreCase))
                    {
                        data = string.Concat(Strings.Mid(data, 1, 2), Strings.Mid(data, 4));
                    }
                    // Dropping a leading ';' means track-2-only text loses its sentinel. For
                    // example, ";123=45?" continues as "123=45?" and is split on '?' later.
                    if (data.StartsWith(";", StringComparison.OrdinalIgnoreCase))
                    {
                        data = Strings.Mid(data, 2);
                    }
                    if (data.StartsWith("B", StringComparison.OrdinalIgnoreCase) && data.Contains("^"))
                    {
                        data = string.Concat("%", data);
                    }
                    // A single stray character before "%B" is removed, so "x%B..." becomes
                    // "%B...".
                    if (Operators.CompareString(Strings.Mid(data, 2, 1), "%", true) == 0 && Operators.CompareString(Strings.Mid(data, 3, 1), "B", true) == 0)
                    {
                        data = Strings.Mid(data, 2);
                    }
                    // A '%' followed by anything other than 'B' gets a 'B' inserted when '^' is
                    // present, so "%1234^..." becomes "%B1234^...".
                    if (data.StartsWith("%", StringComparison.OrdinalIgnoreCase) && !data.StartsWith("%B", StringComparison.OrdinalIgnoreCase) && data.Contains('^'))
                    {
                        data = string.Concat("%B", Strings.Mid(data, 2));
                    }
                    if (data.EndsWith("M;", StringComparison.OrdinalIgnoreCase) || data.StartsWith("81.B", StringComparison.OrdinalIgnoreCase) && data.EndsWith(";", StringComparison.OrdinalIgnoreCase))
                    {
                        data = Strings.Mid(data, 1, Strings.Len(data) - 1);
                    }
                    // A "%B" string with no '?' keeps only what follows its last ';', or all of it
                    // when there is no ';'.
                    if (data.StartsWith("%B", StringComparison.OrdinalIgnoreCase) && !data.Contains('?'))
                    {
                        data = solvodexCore.Nz(data.Split(';', StringSplitOptions.None).LastOrDefault<string>(), "");
                    }
                    if (data.StartsWith("81.B", StringComparison.OrdinalIgnoreCase))
                    {
                        data = string.Concat("%B", Strings.Mid(data, 5));
                    }
                    // Text without a track 1 lead-in that still has '^' keeps the piece after the
                    // first ';', or the whole text when there is no ';'.
                    if (!data.StartsWith("%B", StringComparison.OrdinalIgnoreCase) && !data.Contains("81.B", StringComparison.OrdinalIgnoreCase) && data.Contains('^'))
                    {
                        data = solvodexCore.Nz(data.Split(';', StringSplitOptions.None).ElementAtOrDefault<string>(1), data.Split(';', StringSplitOptions.None).LastOrDefault<string>());
                    }
                    if (data.StartsWith("%B", StringComparison.OrdinalIgnoreCase) && data.Contains('^') && !data.Contains(';'))
                    {
                        data += (Operators.CompareString(Strings.Right(data, 1), "?", true) != 0 ? "?" : "");
                    }
                    data = (!data.Contains('\u0003') ? data : Strings.Left(data, data.IndexOf('\u0003')));
                    data = data.xReplace("\u001C", "?;");
                    data = data.xReplace(";;", ";");
                    data = solvodexCore.Nz(data, "");
                    // Splits into at most two pieces at the first ';'. The part before it is
                    // treated as track 1 and the remainder as track 2.
                    string[] tracks = (!data.Contains('\u001C') ? Strings.Split(data, ";", 2, Microsoft.VisualBasic.CompareMethod.Text) : Strings.Split(data, "\u001C", 2, Microsoft.VisualBasic.CompareMethod.Text));
                    string[] trackParts = new string[0];
                    string rawTrack2 = "";
                    if (tracks.Count<string>() != 2)
                    {
                        // A single piece is split at each '?' so that every candidate can be
                        // tested. Zero pieces leave trackParts empty, and then no track is found.
                        if (tracks.Count<string>() == 1)
                        {
                            trackParts = tracks[0].Split('?', StringSplitOptions.None);
                        }
                    }
                    else
                    {
                        string rawTrack1 = tracks[0].Trim();
                        rawTrack2 = tracks[1].Replace("\u001B", "").Replace("\u001C", "").Trim();
                        if (rawTrack1.StartsWith("\u0002", StringComparison.OrdinalIgnoreCase))
                        {
                            rawTrack1 = string.Concat("%", rawTrack1.Replace("\u0002", "").Replace("81.", ""));
                        }
                        // A trailing 'M' or 'R' on track 2 is replaced by the '?' end sentinel.
                        if (Operators.CompareString(Strings.Right(rawTrack2, 1), "M", true) == 0)
                        {
                            rawTrack2 = string.Concat(Strings.Left(rawTrack2, Strings.Len(rawTrack2) - 1).Trim(), "?");
                        }
                        if (Operators.CompareString(Strings.Right(rawTrack2, 1), "R", true) == 0)
                        {
                            rawTrack2 = string.Concat(Strings.Left(rawTrack2, Strings.Len(rawTrack2) - 1).Trim(), "?");
                        }
                        // Reassembles the text as "track1?;track2?", adding '?' only where it is
                        // missing, and splits on '?'. For example, "%B1^N^2512" and "1=2512"
                        // become "%B1^N^2512?;1=2512?", whose candidates are "%B1^N^2512",
                        // ";1=2512" and "".
                        data = rawTrack1 + (Operators.CompareString(Strings.Right(rawTrack1, 1), "?", true) != 0 ? "?;" : ";") + rawTrack2 + (Operators.CompareString(Strings.Right(rawTrack2, 1), "?", true) != 0 ? "?" : "");
                        trackParts = data.Split('?', StringSplitOptions.None);
                    }
                    string track1 = "";
                    string track2 = "";
                    // Only the first match of each kind is used. Track 2 here needs nothing more
                    // than an '=', and each chosen piece gets its '?' back.
                    string[] validTrack1s = solvodexParse.GetValidTrackData(trackParts, solvodexParse.ValidTrack1);
                    string[] validTrack2s = solvodexParse.GetValidTrackData(trackParts, solvodexParse.PartialValidTrack2);
                    if (validTrack1s.Length != 0)
                    {
                        track1 = string.Concat(validTrack1s[0], "?");
                    }
                    if (validTrack2s.Length != 0)
                    {
                        track2 = string.Concat(validTrack2s[0], "?");
                    }
                    // With keepInvalidTrack2, the raw second piece stands in for track 2 when a
                    // valid track 1 was found but no candidate containing '=' was.
                    if (keepInvalidTrack2 && Operators.CompareString(track2, "", true) == 0 && Operators.CompareString(track1, "", true) != 0 && Operators.CompareString(rawTrack2, "", true) != 0)
                    {
                        track2 = rawTrack2;
                    }
                    string combinedTracks = track1 + track2;
                    if (Operators.CompareString(combinedTracks, "", true) != 0)
                    {
                        // When both tracks are present and each yields a card number, the two
                        // numbers must match. A mismatch throws a plain Exception, not
                        // InvalidValueException, so callers catching only InvalidValueException
                        // will not catch it.
                        if (Operators.CompareString(track1, "", true) != 0 && Operators.CompareString(track2, "", true) != 0 && Operators.CompareString(solvodexParse.ParseCardNumber(track1), "", true) != 0 && Operators.CompareString(solvodexParse.ParseCardNumber(track2), "", true) != 0 && solvodexParse.ValidTrack1(track1) && solvodexParse.PartialValidTrack2(track2) && Operators.CompareString(solvodexParse.ParseCardNumber(track1), solvodexParse.ParseCardNumber(track2), true) != 0)
                        {
                            throw new Exception("Invalid Trackdata (Conflict)");
                        }
                        // When no track is found, data stays as the rewritten text from before the
                        // split, and the rules below still apply to it.
                        data = combinedTracks;
                    }
                    // Text with '^' and '/' but no "%B" is treated as track 1: "%B" is prefixed
                    // and a closing '?' is added when missing.
                    if (!data.StartsWith("%B", StringComparison.OrdinalIgnoreCase) && data.Contains('^') && data.Contains('/') && data.EndsWith("?", StringComparison.OrdinalIgnoreCase))
                    {
                        data = string.Concat("%B", data);
                    }
                    if (!data.StartsWith("%B", StringComparison.OrdinalIgnoreCase) && data.Contains('^') && data.Contains('/') && !data.EndsWith("?", StringComparison.OrdinalIgnoreCase))
                    {
                        data = string.Concat("%B", data, "?");
                    }
                    // Without a track 1 lead-in, asterisks and '?' are removed. The '?' is added
                    // back below only for track-2 data.
                    if (!data.StartsWith("%B", StringComparison.OrdinalIgnoreCase))
                    {
                        data = data.Replace("*", "");
                        data = data.Replace("?", "");
                    }
                    data = data.Replace("%b", "%B");
                    // Final track 2 form: unless the text is a valid track 1 or masked, everything
                    // except digits and '=' is dropped and one '?' appended. For example,
                    // ";1234567890123=2512101?" ends as "1234567890123=2512101?".
                    if (!solvodexParse.ValidTrack1(data) && solvodexParse.PartialValidTrack2(data) && !solvodexParse.Encrypted(data))
                    {
                        data = Regex.Replace(data, "[^0-9\\=]", "");
                        data = string.Concat(data, "?");
                    }
                }
                result = data.Trim();
            }
            return result;
        }

        /// <summary>
        /// Keeps the pieces that validFunc accepts, in their original order. An empty array gives
        /// an empty result.
        /// </summary>
        private static string[] GetValidTrackData(string[] trackData, Func<string, bool> validFunc)
        {
            var validTracks = new List<string>();
            for (int i = 0; i < trackData.Length; i++)
            {
                string track = trackData[i];
                if (validFunc(track))
                {
                    validTracks.Add(track);
                }
            }
            return validTracks.ToArray();
        }

        /// <summary>
        /// Returns true when any of these characters appears. 'B' or 'D' in any case also count, so
        /// hex text can qualify, which is why CreditCard tests IsEMVTLVData before this. A '.'
        /// counts too, so "81."-style input qualifies.
        /// </summary>
        public static bool IsMagstripe(string data)
        {
            if (data.Contains("%"))
            {
                return true;
            }
            if (data.Contains(";"))
            {
                return true;
            }
            if (data.Contains("="))
            {
                return true;
            }
            if (data.Contains("?"))
            {
                return true;
            }
            if (data.Contains("^"))
            {
                return true;
            }
            if (data.Contains("."))
            {
                return true;
            }
            if (data.ToUpper().Contains("B"))
            {
                return true;
            }
            return data.ToUpper().Contains("D");
        }

        /// <summary>
        /// Requires the "%B" lead-in, at least two '^', a card number that ParseCardNumber accepts,
        /// and four numeric characters starting the third '^' piece.
        /// </summary>
        public static bool ValidTrack1(string track1)
        {
            if (!track1.StartsWith("%B", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (solvodexCore.InStrCount(track1, "^") <= 1)
            {
                return false;
            }
            if (Operators.CompareString(solvodexParse.ParseCardNumber(track1), "", true) == 0)
            {
                return false;
            }
            return solvodexParse.Track1ContainsExpAfterName(track1);
        }

        private static bool Track1ContainsExpAfterName(string track1)
        {
            bool hasExpiration;
            if (!track1.Contains("^"))
            {
                hasExpiration = false;
            }
            else
            {
                string[] parts = track1.Split('^', StringSplitOptions.None);
                if (parts.Length < 3)
                {
                    hasExpiration = false;
                }
                else
                {
                    // The first four characters of the piece after the name must pass VB
                    // IsNumeric; shorter pieces fail.
                    hasExpiration = parts.Length > 2 && parts[2].Length >= 4 && Versioned.IsNumeric(parts[2].Substring(0, 4));
                }
            }
            return hasExpiration;
        }

        /// <summary>
        /// Requires at least 13 characters before the first '=' and at least 9 after it, or 7 when
        /// IsEbtOrEwicBin accepts the six characters taken from the parsed card number. Any
        /// sentinel characters in those pieces count toward the lengths.
        /// </summary>
        public static bool ValidTrack2(string track2)
        {
            if (track2.Contains("=") && track2.Split('=', StringSplitOptions.None).Length > 1)
            {
                int minDataLength = 9;
                if (solvodexCore.IsEbtOrEwicBin(solvodexCore.Nz(solvodexParse.ParseCardNumber(track2), new string('0', 6)).xMid(1, 6)))
                {
                    minDataLength = 7;
                }
                if (track2.Split('=', StringSplitOptions.None)[0].Length >= 13 && track2.Split('=', StringSplitOptions.None)[1].Length >= minDataLength)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A looser check used while choosing tracks: any text of at least two characters that
        /// contains '='.
        /// </summary>
        public static bool PartialValidTrack2(string track2)
        {
            bool isValid;
            if (!track2.Contains("="))
            {
                isValid = false;
            }
            else if (track2.Length < 2)
            {
                isValid = false;
            }
            else
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Strings of 32 characters or fewer are rejected unless they contain DFEE25 or start with
        /// DFEF61. Anything else must convert from hex and parse as EMV tags without throwing. Any
        /// exception, including one from null input, gives false.
        /// </summary>
        public static bool IsEMVTLVData(this string data)
        {
            bool isTlv;
            try
            {
                if (data.Length <= 32 && !data.ToUpper().Contains("DFEE25") && !data.ToUpper().StartsWith("DFEF61"))
                {
                    return false;
                }
                byte[] bytes = null;
                if (!solvodexExtensions.TryHexToBytes(data, ref bytes))
                {
                    return false;
                }
                EMV.ParseTags(bytes, 0, "xTag");
                isTlv = true;
            }
            catch (Exception)
            {
                isTlv = false;
            }
            return isTlv;
        }

        private static string GetHexTagName(string tagName)
        {
            // Lower-cases the name, removes "xtag" and cuts at the first '_', so "xTag5f20_2"
            // becomes "5f20".
            tagName = tagName.ToLower().Replace("xtag", "");
            if (tagName.Contains("_"))
            {
                tagName = tagName.Substring(0, tagName.IndexOf("_", StringComparison.OrdinalIgnoreCase));
            }
            return tagName;
        }

        public static bool ContainsConstructedData(string tagName)
        {
            // Tests bit 0x20 of the tag's first byte, the BER-TLV constructed flag. "xTag70" gives
            // 0x70, which is true, and "xTag5a" gives 0x5A, which is false.
            return (solvodexParse.GetHexTagName(tagName).HexToBytes()[0] & 32) == 32;
        }

        public static bool IsToken(string data)
        {
            // A token is 32 to 49 characters of letters and digits only, none of the listed
            // strings as ContainsStrings checks them, so it rejects any string containing 'B'.
            if (data.Length >= 32 && data.Length < 50 && !solvodexCore.ContainsStrings(data, new string[] { "=", "^", "%", "B" }) && Regex.IsMatch(data, "^[a-zA-Z0-9]+$"))
            {
                return true;
            }
            return false;
        }

        public static bool EncryptedSwipe(string magstripe)
        {
            // Either marker, in any case, qualifies. Otherwise only text over 300 characters that
            // contains '*' counts as an encrypted swipe.
            if (magstripe.ContainsAny(StringComparison.OrdinalIgnoreCase, new string[] { "|EncryptedNEO2", "|EncryptedPax" }))
            {
                return true;
            }
            if (magstripe.Length <= 300)
            {
                return false;
            }
            return magstripe.Contains('*');
        }

        public static bool Encrypted(string magstripe)
        {
            // Masked means five asterisks, or five x's in any case, appear anywhere in the trimmed
            // text.
            magstripe = magstripe.Trim();
            if (magstripe.Contains("*****"))
            {
                return true;
            }
            if (magstripe.ToLower().Contains("xxxxx"))
            {
                return true;
            }
            return false;
        }

        public static CreditCards.DUKPT Pin(string rawDukpt)
        {
            CreditCards.DUKPT dukpt = new CreditCards.DUKPT();
            // A 32- or 36-character value is stored whole as the KSN.
            if (rawDukpt.Length == 32 | rawDukpt.Length == 36)
            {
                dukpt._fullKSN = rawDukpt;
            }
            else if (rawDukpt.Length <= 36)
            {
                return dukpt;
            }
            else if (!rawDukpt.StartsWith("%02", StringComparison.OrdinalIgnoreCase))
            {
                dukpt._fullKSN = Strings.Mid(rawDukpt, 9, 32);
            }
            else
            {
                dukpt._fullKSN = Strings.Mid(rawDukpt, 10, 32);
            }
            return dukpt;
        }

        /// <summary>
        /// Classifies a card by its first six characters: fixed values first, then the MCFleet
        /// regex, then IsVisaFleet ranges, otherwise Unknown. Swipe text is reduced to its card
        /// number first. Exceptions are logged and rethrown, and "Exit" is logged on every path.
        /// </summary>
        public static CreditCards.EnumCardTypes GetFleetCardType(string magstripeOrPan)
        {
            CreditCards.EnumCardTypes enumCardType;
            try
            {
                if (solvodexParse.IsMagstripe(magstripeOrPan))
                {
                    magstripeOrPan = solvodexParse.ParseCardNumber(magstripeOrPan);
                }
                string bin = magstripeOrPan.xLeft(6);
                if (Operators.CompareString(bin, "501486", true) == 0)
                {
                    enumCardType = CreditCards.EnumCardTypes.FleetOne;
                }
                else if (Operators.CompareString(bin, "707649", true) == 0 || Operators.CompareString(bin, "707685", true) == 0)
                {
                    enumCardType = CreditCards.EnumCardTypes.FleetCor;
                }
                else if (Operators.CompareString(bin, "708885", true) == 0 || Operators.CompareString(bin, "708886", true) == 0 || Operators.CompareString(bin, "708887", true) == 0 || Operators.CompareString(bin, "708888", true) == 0 || Operators.CompareString(bin, "708889", true) == 0)
                {
                    enumCardType = CreditCards.EnumCardTypes.Voyager;
                }
                else if (Operators.CompareString(bin, "690046", true) == 0)
                {
                    enumCardType = CreditCards.EnumCardTypes.WEX;
                }
                else
                {
                    // Only the creation is locked. Matching runs outside the lock because a Regex
                    // instance can be shared across threads for matching.
                    lock (mcFleetRegexLock)
                    {
                        if (mcFleetRegex == null)
                        {
                            // Each alternative is six characters long and the pattern has no
                            // anchors, so a six-character bin matches only when it fits one
                            // alternative entirely.
                            mcFleetRegex = new Regex("553[2-3][3-8][0-1]|5560[8-9][3-9]|556[1-5][0-9][0-9]|5567[0-9][0-9]", RegexOptions.Compiled);
                        }
                    }
                    if (mcFleetRegex.IsMatch(bin))
                    {
                        enumCardType = CreditCards.EnumCardTypes.MCFleet;
                    }
                    else if (solvodexParse.IsVisaFleet(bin))
                    {
                        enumCardType = CreditCards.EnumCardTypes.VisaFleet;
                    }
                    else
                    {
                        enumCardType = CreditCards.EnumCardTypes.Unknown;
                    }
                }
            }
            catch (Exception exception)
            {
                throw modLogger.Logger.LogException_LogOnly(exception, "GetFleetCardType");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "GetFleetCardType");
            }
            return enumCardType;
        }

        /// <summary>
        /// Non-numeric input gives false. Otherwise the number is tested against fixed ranges
        /// through Between.
        /// </summary>
        private static bool IsVisaFleet(string bin)
        {
            int binNumber;
            if (!int.TryParse(bin, out binNumber))
            {
                return false;
            }
            if (binNumber.Between(448460, 448611))
            {
                return true;
            }
            if (binNumber.Between(448613, 448615))
            {
                return true;
            }
            if (binNumber.Between(448617, 448674))
            {
                return true;
            }
            if (binNumber.Between(448676, 448686))
            {
                return true;
            }
            if (binNumber.Between(461400, 461499))
            {
                return true;
            }
            return binNumber.Between(480700, 480899);
        }
    }
}
