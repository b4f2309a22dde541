/*
 * Static helpers for turning HTTP request data, bytes and strings into other forms. Request
 * helpers rebuild a query string for GET, POST and OPTIONS calls and pick a client IP from a
 * forwarded-for chain. That pick depends on two static header lists, which startup code fills
 * through SetKnownSources and SetSourcesWithSecondIp before requests arrive. Byte helpers set and
 * test bits, gzip data, split data into blocks and render bytes as hex, Base64 or readable text.
 * String helpers parse those forms back. The hex helpers strip dashes, spaces and angle brackets
 * first, so output from ToHex and ToHexNullPadRight can be parsed back by HexToBytes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace xCore
{
    [StandardModule]
    public static partial class solvodexExtensions
    {
        public const string OriginSourceHeaderName = "x-ck-origin-source";

        private static readonly Regex NonNumericOrDecimalRegex = new Regex("[^\\.0-9]", RegexOptions.Compiled);

        private static readonly Regex NonDigitRegex = new Regex("\\D", RegexOptions.Compiled);

        public static string GetQueryString(this HttpRequest Request)
        {
            try
            {
                // A null Method gives a null switch value, which lands in the default branch and
                // throws.
                switch (Request.Method?.ToUpperInvariant())
                {
                    case "GET":
                        // ASP.NET Core's QueryString text keeps its leading "?" when a query is
                        // present, and is empty when there is none.
                        return Request.QueryString.ToString().Trim();

                    case "POST":
                        {
                            string qs = "";

                            try
                            {
                                // Form fields are URL-encoded and rejoined as "k=v&k2=v2". A field
                                // sent more than once becomes a single comma-joined value through
                                // the StringValues cast. If reading Form throws, for example on a
                                // non-form content type, the exception is swallowed and the
                                // fallbacks below run.
                                if (Request.Form.Count > 0)
                                {
                                    var list = new List<string>();

                                    foreach (var key in Request.Form.Keys)
                                        list.Add($"{WebUtility.UrlEncode(key)}={WebUtility.UrlEncode((string)Request.Form[key])}");

                                    return string.Join("&", list.ToArray());
                                }
                            }
                            catch (Exception)
                            {
                            }

                            // With no form fields, the URL query string is tried first and the raw
                            // request body second.
                            if (IsNullOrEmpty(qs))
                                qs = Request.QueryString.ToString().Trim();

                            if (IsNullOrEmpty(qs))
                                qs = GetInputStream(Request);

                            return qs;
                        }

                    case "OPTIONS":
                        return "";

                    default:
                        throw new Exception("Type not supported (GQS)");
                }
            }
            catch (Exception ex)
            {
                // LogException_LogOnly returns the exception that is thrown here, so callers see
                // every failure from this method only after it has been logged.
                throw modLogger.Logger.LogException_LogOnly(ex, "GetQueryString");
            }
        }

        /// <summary>
        /// Lists of origin-source header values trusted to report a forwarded-for chain. The
        /// setters replace the whole array reference, and the array is shared by all requests.
        /// </summary>
        private static string[] KnownOriginSourceHeaders = { };

        /// <summary>
        /// Origin sources whose client address is the second-to-last dotted entry in the forwarded
        /// chain, not the last one.
        /// </summary>
        private static string[] OriginSourceHeadersWithSecondIp = { };

        public static void SetKnownSources(params string[] sources)
        {
            KnownOriginSourceHeaders = sources;
        }

        public static void SetSourcesWithSecondIp(params string[] sources)
        {
            OriginSourceHeadersWithSecondIp = sources;
        }

        public static bool IsKnownOriginSource(string originSourceHeader)
        {
            // The header is lowercased and then compared case-insensitively, so the lowering has
            // no effect on the match. A null header is compared as an empty string.
            return KnownOriginSourceHeaders.Contains(solvodexCore.Nz(originSourceHeader, "").ToLower(),
                StringComparer.OrdinalIgnoreCase);
        }

        public static string UserHostAddress_Forwarded(this string forwardedFor, string userHostAddress,
            string originSourceHeader)
        {
            try
            {
                modLogger.Logger.Log(
                    $"UserHostAddress: {userHostAddress}, HTTP_X_FORWARDED_FOR: {forwardedFor}, originSource: {originSourceHeader}",
                    "UserHostAddress_Forwarded");

                string value;

                // The forwarded-for value is used only when the request came through a known
                // origin source or from a private or loopback address. Otherwise the direct peer
                // address is used, so an unknown caller cannot supply its own IP.
                if ((IsKnownOriginSource(originSourceHeader) || IsLocalIP(userHostAddress)) && IsNotNullOrWhiteSpace(forwardedFor))
                {
                    value = forwardedFor;
                    modLogger.Logger.Log("Using forwarded for ip", "UserHostAddress_Forwarded");
                }
                else
                {
                    value = userHostAddress;
                    modLogger.Logger.Log("Unidentified Load Balancer.", "UserHostAddress_Forwarded");
                }

                if (value.Contains(','))
                {
                    string[] ips = SplitTrimAll(value);

                    if (OriginSourceHeadersWithSecondIp.Contains(solvodexCore.Nz(originSourceHeader, "").ToLower(), StringComparer.OrdinalIgnoreCase) &&
                        ips.Length > 1)
                    {
                        value = ips.Reverse().Skip(1).FirstOrDefault(x => x.Contains('.'));
                    }
                    else
                    {
                        value = ips.LastOrDefault(x => x.Contains('.'));
                    }

                    // When no dotted entry qualifies, the last entry of any kind is used.
                    if (value is null || IsNullOrWhiteSpace(value))
                        value = ips.LastOrDefault();
                }

                return value;
            }
            catch (Exception ex)
            {
                // Any exception is logged and the unprocessed peer address is returned, so this
                // method does not throw.
                modLogger.Logger.LogException(ex, "UserHostAddress_Forwarded");

                return userHostAddress;
            }
        }

        public static bool IsLocalIP(string ip)
        {
            try
            {
                if (IsNullOrEmpty(ip))
                    return false;

                if (ip.StartsWith("10.", StringComparison.OrdinalIgnoreCase))
                    return true;

                // Only 172.16 through 172.31 count as private. "172." with no digits fails
                // TryParse and gives false rather than throwing.
                if (ip.StartsWith("172.", StringComparison.OrdinalIgnoreCase) &&
                    int.TryParse(ip.Split('.')[1], out int secondOctet) && secondOctet >= 16 && secondOctet <= 31)
                    return true;

                if (ip.StartsWith("192.168.", StringComparison.OrdinalIgnoreCase))
                    return true;

                if (ip.StartsWith("127.0.0.1", StringComparison.OrdinalIgnoreCase))
                    return true;

                switch (ip.ToLower())
                {
                    case "::1":
                        {
                            return true;
                        }
                }

                return false;
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "IsLocalIP");

                return false;
            }
        }

        public static string PadWithZeroesToLength(int numberToPad, int desiredLengthOfNumber)
        {
            string stringNumberToPad = numberToPad.ToString();

            // PadLeft never truncates, so PadWithZeroesToLength(12345, 3) gives "12345", and the
            // minus sign of a negative number stays in front of the zeros.
            return stringNumberToPad.PadLeft(desiredLengthOfNumber, '0');
        }

        public static long Million(int value)
        {
            // The int is widened to long before it is multiplied, so Million(3000) gives
            // 3,000,000,000 without int overflow. Billion throws OverflowException once the result
            // passes long.MaxValue, which happens above about 9.2 billion.
            return checked(value * 1000L * 1000L);
        }

        public static long Billion(long value)
        {
            return checked(value * 1000L * 1000L * 1000L);
        }

        public static int ToInt(bool value)
        {
            return value ? 1 : 0;
        }

        public static string ToIntString(bool value)
        {
            return ToInt(value).ToString();
        }

        public static solvodexCore.EnumBoolean ToEnumBoolean(bool value)
        {
            // Only true goes through ToEnumItem, with the text "True". False maps straight to
            // EnumBoolean.False.
            return value ? ToEnumItem<solvodexCore.EnumBoolean>(value.ToString()) : solvodexCore.EnumBoolean.False;
        }

        public static void RemoveBits(ref byte byteToModify, byte bits)
        {
            // x ^ (x & bits) clears only the masked bits. For example, 1011 with mask 0110 gives x
            // & bits = 0010, and 1011 ^ 0010 = 1001.
            byteToModify = (byte)(byteToModify ^ (byteToModify & bits));
        }

        public static void AddBits(ref byte byteToModify, byte bits)
        {
            byteToModify = (byte)(byteToModify | bits);
        }

        public static bool ContainsBits(ref byte byteToCheck, byte bits)
        {
            // True only when every bit in the mask is set, so an empty mask returns true.
            return (byteToCheck & bits) == bits;
        }

        public static bool HasBitSet(byte input, int index, bool asLittleEndian = false)
        {
            if (index < 1 || index > 8)
                throw new ArgumentOutOfRangeException("Invalid: Index (" + index + ")");

            // Index is 1 to 8. By default index 1 is the most significant bit, and index 3 tests
            // 2^(8-3) = 32. In little-endian mode index 1 is the least significant bit, worth 1.
            if (asLittleEndian)
                return (input & checked((int)Math.Round(Math.Pow(2d, index - 1)))) > 0;
            else
                return (input & checked((int)Math.Round(Math.Pow(2d, 8 - index)))) > 0;
        }

        public static void TurnBitOn(ref byte input, int index, bool asLittleEndian = false)
        {
            if (index < 1 || index > 8)
                throw new ArgumentOutOfRangeException("Invalid: Index (" + index + ")");

            if (asLittleEndian)
                input = checked((byte)(input | (int)Math.Round(Math.Pow(2d, index - 1))));
            else
                input = checked((byte)(input | (int)Math.Round(Math.Pow(2d, 8 - index))));
        }

        public static void TurnBitOff(ref byte input, int index, bool asLittleEndian = false)
        {
            if (index < 1 || index > 8)
                throw new ArgumentOutOfRangeException("Invalid: Index (" + index + ")");

            if (asLittleEndian)
                input = (byte)(input & checked((byte)Math.Round(255d - Math.Pow(2d, index - 1))));
            else
                input = (byte)(input & checked((byte)Math.Round(255d - Math.Pow(2d, 8 - index))));
        }

        public static byte[] Compress(byte[] data)
        {
            try
            {
                modLogger.Logger.Log("Enter", "Compress");

                using (var output = new MemoryStream())
                {
                    // The GZipStream has to be disposed before output.ToArray(), because disposing
                    // writes the final compressed block and trailer. Reading the array inside the
                    // gzip using would return truncated data.
                    using (var gzipStream = new GZipStream(output, CompressionMode.Compress))
                    using (var input = new MemoryStream(data))
                    {
                        input.CopyTo(gzipStream);
                    }

                    return output.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw modLogger.Logger.LogException_LogOnly(ex, "Compress");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "Compress");
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            try
            {
                modLogger.Logger.Log("Enter", "Decompress");

                byte[] decompressBytes = new byte[0];

                using (var input = new MemoryStream(data))
                {
                    using (var gzipStream = new GZipStream(input, CompressionMode.Decompress))
                    {
                        using (var output = new MemoryStream())
                        {
                            // Data that is not valid gzip throws during CopyTo, and the exception
                            // is logged and rethrown.
                            gzipStream.CopyTo(output);
                            decompressBytes = output.ToArray();
                        }
                    }
                }

                return decompressBytes;
            }
            catch (Exception ex)
            {
                throw modLogger.Logger.LogException_LogOnly(ex, "Decompress");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "Decompress");
            }
        }

        public static string GetString(this IEnumerable<byte> data, System.Text.Encoding encoding = null)
        {
            if (encoding is null)
                encoding = System.Text.Encoding.UTF8;

            return encoding.GetString(data.ToArray());
        }

        public static string ToHex(this byte value)
        {
            return BitConverter.ToString(new[] { value });
        }

        public static string ToHex(this byte[] value)
        {
            return BitConverter.ToString(value);
        }

        public static string ToChrW(this byte[] value)
        {
            string s = "";

            foreach (byte b in value)
            {
                // Zero bytes are dropped. Every other byte becomes the char with the same code (0
                // to 255), so this is not a UTF-8 decode.
                if (b != 0)
                    s += Strings.ChrW(b);
            }

            return s;
        }

        public static string ToChrW_HexBlend(byte[] value, string nullValue = ".", bool matchHexFormat = false)
        {
            var list = new solvodexList();

            foreach (byte b in value)
            {
                switch (b)
                {
                    case 0:
                        {
                            list.Add(nullValue);
                            break;
                        }

                    // Control bytes 1 to 31 and bytes 127 and above are shown as hex, with zero
                    // given nullValue. For example, {0x41,0x00,0x0A} gives "A.<0A>" by default.
                    // With matchHexFormat it gives " A . 0A": printable chars get a leading space
                    // so they line up with two-digit hex cells.
                    case byte code when code >= 1 && code <= 31 || code >= 127:
                        {
                            if (!matchHexFormat)
                            {
                                list.Add("<" + ToHex(b) + ">");
                            }
                            else
                            {
                                list.Add(ToHex(b));
                            }

                            break;
                        }

                    default:
                        {
                            if (!matchHexFormat)
                            {
                                list.Add(Strings.ChrW(b).ToString());
                            }
                            else
                            {
                                list.Add(" " + Strings.ChrW(b).ToString());
                            }

                            break;
                        }
                }
            }

            return !matchHexFormat ? ToJoin(list, "") : ToJoin(list, " ");
        }

        public static string ToChrW_Datawire(byte[] value)
        {
            var list = new solvodexList();

            foreach (byte b in value)
            {
                // Bytes that solvodexCore.IsAlphaNumeric accepts are kept as chars. All others
                // become "|" plus two hex digits, so each byte stays distinguishable in the joined
                // output.
                if (solvodexCore.IsAlphaNumeric(Strings.ChrW(b).ToString()))
                {
                    list.Add(Strings.ChrW(b).ToString());
                }
                else
                {
                    list.Add("|" + ToHex(b));
                }
            }

            return ToJoin(list, "");
        }

        public static string ToBase64String(this byte[] value)
        {
            return Convert.ToBase64String(value);
        }

        public static string ToBase64UrlString(byte[] value)
        {
            // This gives the URL-safe alphabet ("-" and "_" in place of "+" and "/"). The "="
            // padding is kept here and removed by the next method.
            return Convert.ToBase64String(value).Replace('+', '-').Replace('/', '_');
        }

        public static string ToBase64UrlStringRemovePadding(byte[] value)
        {
            return ToBase64UrlString(value).Replace("=", "");
        }

        public static List<byte[]> ToBlocks(byte[] data, int blockLength)
        {
            if (data is null)
                throw new ArgumentNullException("Invalid: Data can not be null");
            if (blockLength <= 0)
                throw new ArgumentOutOfRangeException("Invalid: BlockLength must be greater than 0");

            var blocks = new List<byte[]>();

            // Example: 10 bytes in blocks of 4 gives count = ceil(2.5) = 3. Blocks of 4, 4 and 2
            // bytes are copied, and only the final block is shorter.
            int count = checked((int)Math.Ceiling((double)data.Length / blockLength));

            for (int i = 0, loopTo = count - 1; i <= loopTo; i++)
            {
                int offset = blockLength;

                if (i == count - 1 && data.Length % blockLength != 0)
                    offset = data.Length % blockLength;

                var bytesToAdd = new byte[offset];

                Array.Copy(data, i * blockLength, bytesToAdd, 0, offset);
                blocks.Add(bytesToAdd);
            }

            return blocks;
        }

        private static string _RemoveHexWhitespace(string text)
        {
            // Strips the separators used by BitConverter ("0A-FF") and by ToHexNullPadRight ("<41
            // 00>"). A null input is treated as an empty string.
            return solvodexCore.Nz(text, "").Replace("-", "").Replace(" ", "").Replace("<", "").Replace(">", "");
        }

        public static string Rot(this string value, int rotBy)
        {
            return new string((from x in value select Rot(x, rotBy)).ToArray());
        }

        public static char Rot(this char value, int rotBy)
        {
            if (rotBy < 0)
                throw new Exception("Invalid: RotBy (" + Conversions.ToString(rotBy) + "). Value cannot be negative");

            char retVal = value;

            int iValue = Convert.ToInt32(value);

            switch (iValue)
            {
                // Only ASCII letters rotate, and they keep their case. Example: 'y' with rotBy 3
                // gives 24 + 3 = 27, 27 % 26 = 1, which is 'b'. Digits and other chars pass
                // through unchanged. Rot(13) applied twice gives back the input.
                case var lower when lower >= Convert.ToInt32('a') && lower <= Convert.ToInt32('z'):
                    {
                        iValue = checked(iValue - 97);
                        retVal = Strings.Chr(checked(Convert.ToInt32('a') + (iValue + rotBy) % 26));
                        break;
                    }

                case var upper when upper >= Convert.ToInt32('A') && upper <= Convert.ToInt32('Z'):
                    {
                        iValue = checked(iValue - 65);
                        retVal = Strings.Chr(checked(Convert.ToInt32('A') + (iValue + rotBy) % 26));
                        break;
                    }
            }

            return retVal;
        }

        public static string RemoveHexWhitespace(this string text)
        {
            string value = _RemoveHexWhitespace(text);

            // Odd lengths are rejected because each byte needs two hex digits.
            if (value.Length % 2 != 0)
                throw new ArgumentException("Hexadecimal value length must be even.", "Text");

            return value;
        }

        public static string FormatUnderscore(string text)
        {
            // Puts an underscore between each pair of characters, so "abc" becomes "a_b_c".
            return ToJoin_(text.ToArray().ToList());
        }

        public static bool TryRemoveHexWhitespace(ref string text)
        {
            // The cleaned text is written back through ref even when the length check then fails.
            text = _RemoveHexWhitespace(text);

            if (text.Length % 2 != 0)
                return false;
            else
                return true;
        }

        public static byte[] HexToBytes_MaskedValue(this string value)
        {
            // Only lowercase "x" is treated as a masked digit, so "1x" parses as 0x10.
            return HexToBytes(value.Replace("x", "0"));
        }

        public static bool TryHexToBytes(this string value, ref byte[] result)
        {
            if (!TryRemoveHexWhitespace(ref value))
                return false;

            // Empty input yields an empty array and returns true. By the time a digit pair fails
            // to parse, result has already been replaced with a partly filled array.
            if (IsNullOrEmpty(value))
                result = new byte[0];

            int numBytes = value.Length / 2;
            result = new byte[numBytes];

            for (int i = 0, loopTo = numBytes - 1; i <= loopTo; i++)
            {
                if (!byte.TryParse(value.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out result[i]))
                    return false;
            }

            return true;
        }

        public static byte[] HexToBytes(this string value)
        {
            string text = RemoveHexWhitespace(value);

            if (IsNullOrEmpty(text))
                return new byte[0];

            int numBytes = text.Length / 2;
            var bytes = new byte[numBytes];

            for (int i = 0, loopTo = numBytes - 1; i <= loopTo; i++)
            {
                // Convert.ToByte throws FormatException on non-hex characters, while the
                // odd-length check above throws ArgumentException.
                bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
            }

            return bytes;
        }

        public static string HexLength8(this string text)
        {
            // Gives the byte count as two hex digits. "0A 0B 0C" is 3 bytes and gives "03". More
            // than 255 bytes fails byte.TryParse and throws. HexLength16 works the same way up to
            // 65535 bytes and four digits.
            if (!byte.TryParse(Conversions.ToString(RemoveHexWhitespace(text).Length / 2), out byte i))
                throw new Exception("Invalid Byte");

            return i.ToString("X").PadLeft(2, '0');
        }

        public static string HexLength16(this string text)
        {
            if (!ushort.TryParse(Conversions.ToString(RemoveHexWhitespace(text).Length / 2), out ushort i))
                throw new Exception("Invalid UInt16");

            return i.ToString("X").PadLeft(4, '0');
        }

        public static string Length16(string text)
        {
            // This counts characters, not hex byte pairs as HexLength16 does, so "ABCD" gives
            // "0004".
            if (!ushort.TryParse(text.Length.ToString(), out ushort i))
                throw new Exception("Invalid UInt16");

            return i.ToString("X").PadLeft(4, '0');
        }

        public static string PadLeftHex(string text)
        {
            // Adds a single "0" only when the length is odd, so "ABC" becomes "0ABC" and "AB" is
            // unchanged.
            return text.PadLeft(checked(text.Length + (text.Length % 2)), '0');
        }

        public static byte[] GetBytes(this string data, System.Text.Encoding encoding = null)
        {
            if (encoding is null)
                encoding = System.Text.Encoding.UTF8;

            return encoding.GetBytes(data);
        }

        public static string ToHexNullPadRight(string text, int totalBytes)
        {
            if (text is null)
                text = "";

            // The limit is measured in UTF-8 bytes, so multi-byte characters use up more of it.
            int byteCount = ToBytes_UTF8(text).Length;

            if (byteCount > totalBytes)
                throw new InvalidValueException(string.Format("Text exceeds the max length. (Length: {0}, Max Length: {1}", byteCount, totalBytes));

            // Example: "AB" with totalBytes 4 gives "<41-42 00-00>". When the text fills the width
            // exactly, the zero part is empty and the result ends in " >". Either form goes back
            // through HexToBytes because of the separator stripping.
            return "<" + ToHex(text) + " " + ToHex(new byte[totalBytes - byteCount]) + ">";
        }

        public static string HexToAscii(this string text)
        {
            return ToChrW(HexToBytes(text));
        }

        public static string TryHexToAscii(string text)
        {
            try
            {
                return HexToAscii(text);
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogIgnoredException(ex, "", "TryHexToAscii");

                return null;
            }
        }

        public static bool IsHex(string value)
        {
            if (IsNullOrEmpty(value))
                return false;

            value = _RemoveHexWhitespace(value);

            if (IsNullOrEmpty(value.Trim()))
                return false;
            else
                return Regex.IsMatch(value, @"\A\b[0-9a-fA-F]+\b\Z") && value.Length % 2 == 0;
        }

        public static string ToHex(this string text)
        {
            return ToHex(ToBytes_UTF8(text));
        }

        public static byte[] ToBytes_UTF8(this string text)
        {
            return System.Text.Encoding.UTF8.GetBytes(solvodexCore.Nz(text, ""));
        }

        public static string ToBase64String(this string text)
        {
            return Convert.ToBase64String(ToBytes_UTF8(text));
        }

        public static byte[] Base64UrlToBytes(string text)
        {
            // The URL-safe characters are restored and "=" is added until the length is a multiple
            // of 4. A 6-character input gets "==", because FromBase64String rejects unpadded text.
            text = PadBase64(text.Replace('-', '+').Replace('_', '/'));

            return Convert.FromBase64String(text);
        }

        public static byte[] Base64ToBytes(this string text)
        {
            return Convert.FromBase64String(text);
        }

        public static string Base64ToString(string text, System.Text.Encoding encoding = null)
        {
            if (encoding is null)
                encoding = System.Text.Encoding.UTF8;

            byte[] b = Convert.FromBase64String(text);

            return encoding.GetString(b);
        }

        public static bool TryBase64ToBytes(string value, ref byte[] result)
        {
            try
            {
                result = Base64ToBytes(value);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static bool TryBase64UrlDecode(string value, ref byte[] result)
        {
            try
            {
                // URL decoding turns "+" into a space, so spaces are turned back into "+" before
                // the Base64 decode. Unlike Base64UrlToBytes, "-" and "_" are not mapped back.
                value = HttpUtility.UrlDecode(value).Replace(' ', '+');
                result = Base64ToBytes(value);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static string PadBase64(string text)
        {
            while (text.Length % 4 != 0)
                text += "=";

            return text;
        }

        public static string[] SplitTrimAll(string value, char delimiter = ',')
        {
            // Empty entries are removed before trimming, so a whitespace-only entry survives as
            // "". "a, ,b" gives ["a","","b"].
            return TrimAll(value.Split(new[] { delimiter }, StringSplitOptions.RemoveEmptyEntries));
        }

        public static string[] TrimAll(string[] value)
        {
            return Array.ConvertAll<string, string>(value, Strings.Trim);
        }

        public static int[] ToArrayInt(string[] value)
        {
            // Each entry goes through solvodexCore.NzInt with a default of 0.
            return Array.ConvertAll(value, x => solvodexCore.NzInt(x, 0));
        }

        public static string Join(string[] value, string Delimiter)
        {
            return value is null ? "" : ToJoin(value, Delimiter);
        }

        public static string Join<T>(IEnumerable<T> value, string Delimiter)
        {
            return ToJoin(value, Delimiter);
        }

        [DebuggerStepThrough]
        public static string ToJoin<T>(this IEnumerable<T> value, string delimiter)
        {
            if (value is null)
                return "";

            // A null sequence gives "". Each element goes through solvodexCore.Nz with an empty
            // default before joining.
            return solvodexCore.Nz(string.Join(delimiter, value.ToList().ConvertAll(a => solvodexCore.Nz(a, ""))), "");
        }

        public static string ToJoinComma<T>(this IEnumerable<T> value)
        {
            return ToJoin(value, ",");
        }

        public static string ToJoin_<T>(this IEnumerable<T> value)
        {
            return ToJoin(value, "_");
        }

        public static string RemoveDuplicates(string value, string delimeter)
        {
            // Strings.Split matches the delimiter case-insensitively, but Distinct compares
            // entries case-sensitively. Entries are rejoined with the bare delimiter, so "a, b,a"
            // with "," becomes "a,b".
            return ToJoin(TrimAll(Strings.Split(value, delimeter, -1, CompareMethod.Text)).Distinct().ToArray(), delimeter);
        }

        public static string RemoveNonNumerics(this string text, bool allowDecimal = false)
        {
            if (allowDecimal)
            {
                // Periods are kept without checking how many there are, so "1.2.3a" becomes
                // "1.2.3".
                return NonNumericOrDecimalRegex.Replace(text, "");
            }
            else
            {
                return NonDigitRegex.Replace(text, "");
            }
        }
    }
}
