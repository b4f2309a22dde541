/*
 * Masks payment and credential values inside plain strings, key-value dictionaries, JSON tokens,
 * TLV hex strings and XML text. The central step is MaskData(name, value). It looks the field name
 * up in a case-insensitive registry of MaskDataMethod delegates and returns the value unchanged
 * when the name is not listed. The dictionary and JSON overloads call it once per key. Several
 * registered delegates (incoming request, engine data, ext data, TLV) parse their value into a
 * dictionary and call MaskData again, so masking reaches nested payloads. The flags
 * sensitiveDataOnly and responseData pass through every call; MaskXML instead picks masks by
 * element name from caller-supplied maps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using xCore.solvodexParse;

namespace xCore
{
    [global::Microsoft.VisualBasic.CompilerServices.StandardModule]
    public sealed class xMask
    {
        /// <summary>
        /// Created on first use by MaskNumbers and reused afterwards; it matches runs of seven or
        /// more digits.
        /// </summary>
        private static Regex numbersRegex;
        /// <summary>
        /// The five delegate fields below are created inside MaskDataMethods under
        /// maskDataMethodsLock, and each one is shared by several registry keys.
        /// </summary>
        private static MaskDataMethod maskHexTrackData;
        private static MaskDataMethod maskDukpt;
        private static MaskDataMethod maskNumericValue;
        private static MaskDataMethod maskTlv;
        private static MaskDataMethod maskEngineData;
        /// <summary>
        /// Registry from field name to masking delegate, built once by MaskDataMethods with an
        /// OrdinalIgnoreCase comparer; AddMaskingTypeMappingForApplication can add entries later.
        /// </summary>
        private static Dictionary<string, MaskDataMethod> maskDataMethods;
        /// <summary>
        /// Guards the lazy creation of the delegate fields and the registry in MaskDataMethods.
        /// </summary>
        private static readonly object maskDataMethodsLock = new object();
        /// <summary>
        /// Created on first use by MaskKey; it tests whether a key value contains any digit.
        /// </summary>
        private static Regex digitRegex;

        /// <summary>
        /// Supplies both field maps to the MaskXML overload that takes an implementation and a
        /// masking mode; which map is used depends on the EnumMaskingType passed alongside.
        /// </summary>
        public interface IXMLMask
        {
            Dictionary<string, MaskType> SensitiveFields { get; }
            string[] DynamicFields { get; }
        }

        /// <summary>
        /// Selects whether MaskXML consults the dynamic field list, where every listed element is
        /// masked with '#', or the sensitive field map, where each element has its own MaskType.
        /// </summary>
        public enum EnumMaskingType
        {
            Dynamic = 0,
            Sensitive = 1
        }

        /// <summary>
        /// Signature shared by every registry entry: the raw value plus the two flags.
        /// sensitiveDataOnly makes most card and key masks return values readable, and responseData
        /// turns on error-message masking.
        /// </summary>
        private delegate string MaskDataMethod(string value, bool sensitiveDataOnly, bool responseData);

        /// <summary>
        /// Chooses the branch in MaskXML's text handling for the element whose text comes next.
        /// </summary>
        public enum MaskType
        {
            None = 0,
            CreditCard = 1,
            TrackData = 2,
            Numeric = 3,
            EMV_TLV = 4,
            Dynamic = 5,
            CheckingAccount = 6
        }

        /// <summary>
        /// Without allowLastFour the whole text goes to Replace0to9 with "x". With it, texts under
        /// five characters come back untouched, and longer ones have all but the last four
        /// characters passed to Replace0to9. For example, a 9-character text sends its first 5
        /// characters to Replace0to9 and keeps the final 4 as they are.
        /// </summary>
        public static string MaskNumeric(string text, bool allowLastFour = false)
        {
            string result;
            if (!allowLastFour)
            {
                result = solvodexCore.Replace0to9(text, "x");
            }
            else if (text.Length < 5)
            {
                result = text;
            }
            else
            {
                result = solvodexCore.Replace0to9(Strings.Left(text, text.Length - 4), "x") + Strings.Right(text, 4);
            }
            return result;
        }

        /// <summary>
        /// Keeps the first six and last four characters and sends only the middle to Replace0to9.
        /// For a 16-character number, Mid(7, 16-6-4) covers characters 7 through 12. From 7 to 10
        /// characters there is no kept tail: an 8-character value keeps 6 and masks the last 2.
        /// Values of six characters or fewer are returned whole.
        /// </summary>
        public static string MaskCreditCard(string cardNumber)
        {
            string result;
            if (cardNumber.IsNullOrEmpty())
            {
                result = "";
            }
            else if (cardNumber.Length <= 6)
            {
                result = cardNumber;
            }
            else if (cardNumber.Length <= 10)
            {
                result = Strings.Left(cardNumber, 6) + solvodexCore.Replace0to9(Strings.Mid(cardNumber, 7), "x");
            }
            else
            {
                result = Strings.Left(cardNumber, 6) + solvodexCore.Replace0to9(Strings.Mid(cardNumber, 7, cardNumber.Length - 6 - 4), "x") + Strings.Right(cardNumber, 4);
            }
            return result;
        }

        /// <summary>
        /// Masks every digit of track data except the card number and the
        /// expiration-plus-service-code run. Those two are swapped out for '~' and '`' placeholders
        /// of equal length so MaskNumeric skips them, then put back afterwards. The card number is
        /// itself masked only when maskCardNumber is true and it has at least 13 characters. If no
        /// card number, expiration or service code can be parsed, the whole value goes to
        /// MaskSensitiveData instead.
        /// </summary>
        public static string MaskTrackData(string trackData, bool maskCardNumber)
        {
            string result;
            if (trackData.IsNullOrEmpty())
            {
                result = "";
            }
            else
            {
                string expiration = solvodexParse.solvodexParse.ParseExpiration(trackData);
                // A 4-character expiration has its halves swapped (for example "2512" becomes
                // "1225"), and this swapped form is what gets searched for in trackData together
                // with the service code.
                if (Operators.CompareString(expiration, "", true) != 0 && expiration.Length == 4)
                {
                    expiration = expiration.Substring(2, 2) + expiration.Substring(0, 2);
                }
                string cardNumber = solvodexParse.solvodexParse.ParseCardNumber(trackData);
                string serviceCode = solvodexParse.solvodexParse.ParseServiceCode(trackData);
                if ((expiration + serviceCode).IsNullOrEmpty() && cardNumber.IsNullOrEmpty())
                {
                    trackData = solvodexCore.MaskSensitiveData(trackData, false);
                }
                else
                {
                    if (Operators.CompareString(cardNumber, "", true) != 0)
                    {
                        trackData = trackData.Replace(cardNumber, new string('~', cardNumber.Length));
                    }
                    if (Operators.CompareString(expiration + serviceCode, "", true) != 0)
                    {
                        trackData = trackData.Replace(expiration + serviceCode, new string('`', expiration.Length + serviceCode.Length));
                    }
                    // Digit masking runs while the placeholders are in place, so only digits
                    // outside the card number and expiration-plus-service-code run are replaced.
                    trackData = MaskNumeric(trackData, false);
                    if (maskCardNumber && cardNumber.Length >= 13)
                    {
                        cardNumber = MaskCreditCard(cardNumber);
                    }
                    if (Operators.CompareString(cardNumber, "", true) != 0)
                    {
                        // The placeholder run is restored with the card number, which by now may
                        // already be masked. The restored text has the same length as the
                        // placeholder run, because MaskCreditCard keeps the length.
                        trackData = trackData.Replace(new string('~', cardNumber.Length), cardNumber);
                    }
                    if (Operators.CompareString(expiration + serviceCode, "", true) != 0)
                    {
                        trackData = trackData.Replace(new string('`', expiration.Length + serviceCode.Length), expiration + serviceCode);
                    }
                }
                result = trackData;
            }
            return result;
        }

        /// <summary>
        /// Values that fail the solvodexValidate.CreditCard.DUKPT check are returned unchanged. Any
        /// exception is logged and the original value is returned, so this method never throws to
        /// its caller. Enter and Exit are logged on every path.
        /// </summary>
        public static string MaskDUPKT(string dukpt)
        {
            string result;
            try
            {
                modLogger.Logger.Log("Enter", "MaskDUPKT");
                if (dukpt.IsNullOrEmpty())
                {
                    result = "";
                }
                else if (!solvodexValidate.CreditCard.DUKPT(dukpt, true))
                {
                    result = dukpt;
                }
                else
                {
                    // Only the first 17 characters are digit-masked. Everything after the 17th
                    // character is appended unmasked. For example, a 20-character value becomes
                    // 17 masked characters plus the last 3 raw.
                    string text = Strings.Mid(dukpt, 18);
                    result = MaskNumeric(Strings.Mid(dukpt, 1, 17), false) + text;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e = ex;
                modLogger.Logger.LogException(e, "MaskDUPKT");
                result = dukpt;
                ProjectData.ClearProjectError();
            }
            finally
            {
                modLogger.Logger.Log("Exit", "MaskDUPKT");
            }
            return result;
        }

        /// <summary>
        /// Decodes the hex TLV string into tags whose keys carry the "xTag" prefix. Each tag is run
        /// through the dictionary MaskData, so the registry's xtag entries can match
        /// case-insensitively. The output is rebuilt as tag, then HexLength8 of the masked value,
        /// then the value, so the length field follows any change in the value's length.
        /// </summary>
        public static string MaskTLVString(string tlvString, bool sensitiveDataOnly = false, bool responseData = false)
        {
            solvodexDictionary solvodexDictionary = MaskData(EMV.ParseTags(tlvString.HexToBytes_MaskedValue(), 0, "xTag"), sensitiveDataOnly, responseData);
            string text = "";
            foreach (KeyValuePair<string, string> keyValuePair in solvodexDictionary)
            {
                text = text + keyValuePair.Key.Replace("xTag", "") + keyValuePair.Value.HexLength8() + keyValuePair.Value;
            }
            return text;
        }

        /// <summary>
        /// Replaces every regex word character (letters, digits, underscore) with "x" in all but
        /// the last charachtersToShowRight characters. For example, "abcd-123" with 3 gives
        /// "xxxx-123". When the text is not longer than the count, it is returned unmasked through
        /// Strings.Right.
        /// </summary>
        public static string MaskString(string text, int charachtersToShowRight = 0)
        {
            string result;
            if (text.IsNullOrEmpty())
            {
                result = "";
            }
            else if (text.Length > charachtersToShowRight)
            {
                result = Regex.Replace(Strings.Mid(text, 1, text.Length - charachtersToShowRight), "\\w", "x") + Strings.Right(text, charachtersToShowRight);
            }
            else
            {
                result = Strings.Right(text, charachtersToShowRight);
            }
            return result;
        }

        /// <summary>
        /// Keeps leftAllowChars characters at the start and rightAllowChars at the end, and
        /// word-masks the middle. If the two counts together cover the whole text, nothing is
        /// masked. If both are zero, the whole text is word-masked.
        /// </summary>
        public static string MaskString(string text, int leftAllowChars, int rightAllowChars)
        {
            string result;
            if (text.IsNullOrEmpty())
            {
                result = text;
            }
            else if (leftAllowChars == 0 && rightAllowChars == 0)
            {
                result = MaskString(text, 0);
            }
            else if (leftAllowChars + rightAllowChars >= text.Length)
            {
                result = text;
            }
            else
            {
                string leftPart = text.xLeft(leftAllowChars);
                string maskedMiddle = MaskString(text.xMid(leftAllowChars + 1, text.Length - leftAllowChars - rightAllowChars), 0);
                string rightPart = text.xRight(rightAllowChars);
                result = leftPart + maskedMiddle + rightPart;
            }
            return result;
        }

        /// <summary>
        /// Flattens a dictionary into sibling elements with no enclosing root, one element per
        /// entry in enumeration order. MaskExtData uses it to rebuild its fragment.
        /// </summary>
        private static string DictToXML(solvodexDictionary data)
        {
            string text = "";
            foreach (KeyValuePair<string, string> keyValuePair in data)
            {
                // Keys are inserted without XML escaping; values are escaped.
                text += solvodexCore.F("<{0}>{1}</{0}>", keyValuePair.Key, SecurityElement.Escape(keyValuePair.Value));
            }
            return text;
        }

        /// <summary>
        /// Replaces every character, not only digits, with '#', so only the length of the value
        /// stays visible.
        /// </summary>
        internal static string MaskDynamic(string value)
        {
            string result;
            if (value.IsNullOrEmpty())
            {
                result = "";
            }
            else
            {
                result = new string('#', value.Length);
            }
            return result;
        }

        /// <summary>
        /// The dictionary MaskData changes data in place and returns that same instance, so on
        /// success maskedData and data refer to one object. On failure maskedData keeps its
        /// previous value and false is returned, but data may already be partly masked.
        /// </summary>
        public static bool TryMaskData(solvodexDictionary data, ref solvodexDictionary maskedData, bool sensitiveDataOnly = false, bool responseData = false)
        {
            bool result;
            try
            {
                maskedData = MaskData(data, sensitiveDataOnly, responseData);
                result = true;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e = ex;
                modLogger.Logger.LogException_LogOnly(e, "TryMaskData");
                result = false;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// If a registered delegate throws, the error is logged and the value falls back to full
        /// digit masking with MaskNumeric instead of being returned raw. Names with no registry
        /// entry pass through unchanged. The outer handler logs and rethrows anything else, such as
        /// a failure while building the registry.
        /// </summary>
        public static string MaskData(string name, string value, bool sensitiveDataOnly = false, bool responseData = false)
        {
            string result;
            try
            {
                MaskDataMethod maskDataMethod = null;
                if (MaskDataMethods().TryGetValue(name, out maskDataMethod))
                {
                    try
                    {
                        result = maskDataMethod(value, sensitiveDataOnly, responseData);
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        Exception e = ex;
                        modLogger.Logger.LogException_LogOnly(e, "MaskData");
                        result = MaskNumeric(value, false);
                        ProjectData.ClearProjectError();
                    }
                }
                else
                {
                    result = value;
                }
            }
            catch (Exception ex2)
            {
                ProjectData.SetProjectError(ex2);
                Exception e2 = ex2;
                modLogger.Logger.LogException(e2, "MaskData");
                throw;
            }
            return result;
        }

        /// <summary>
        /// Each value is trimmed before lookup, and null values stay null. Empty values are left as
        /// the trimmed empty string without calling any delegate.
        /// </summary>
        public static solvodexDictionary MaskData(solvodexDictionary data, bool sensitiveDataOnly = false, bool responseData = false)
        {
            foreach (string key in data.Keys.ToList())
            {
                data[key] = data[key]?.Trim();
                if (solvodexCore.Nz(data[key], "").IsNullOrEmpty() == false)
                {
                    data[key] = MaskData(key, data[key], sensitiveDataOnly, responseData);
                }
            }
            return data;
        }

        /// <summary>
        /// Builds a new JObject or JArray rather than changing the input. A property with child
        /// values is masked recursively. A leaf is masked under its own property name and re-added
        /// as a string. Leaf properties that are empty or whitespace are left out of the result.
        /// Tokens that are neither object nor array are returned as they are.
        /// </summary>
        public static JToken MaskData(JToken data, bool sensitiveDataOnly = false, bool responseData = false)
        {
            JToken result;
            try
            {
                JObject jobject = data as JObject;
                if (jobject != null)
                {
                    JObject maskedObject = new JObject();
                    using (IEnumerator<JProperty> enumerator = jobject.Properties().GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            JProperty jproperty = enumerator.Current;
                            string name = jproperty.Name;
                            JToken value = jproperty.Value;
                            if (value.HasValues)
                            {
                                maskedObject.Add(name, MaskData(value, sensitiveDataOnly, responseData));
                            }
                            else if (solvodexCore.Nz(value, "").IsNullOrWhiteSpace() == false)
                            {
                                maskedObject.Add(name, MaskData(name, solvodexCore.Nz(value, ""), sensitiveDataOnly, responseData));
                            }
                        }
                    }
                    result = maskedObject;
                }
                else
                {
                    JArray jarray = data as JArray;
                    if (jarray == null)
                    {
                        result = data;
                    }
                    else
                    {
                        JArray maskedArray = new JArray();
                        using (IEnumerator<JToken> enumerator2 = jarray.GetEnumerator())
                        {
                            while (enumerator2.MoveNext())
                            {
                                JToken content = enumerator2.Current;
                                maskedArray.Add(MaskData(content, sensitiveDataOnly, responseData));
                            }
                        }
                        result = maskedArray;
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e = ex;
                modLogger.Logger.LogException(e, "MaskData");
                throw;
            }
            return result;
        }

        /// <summary>
        /// With sensitiveDataOnly the token is returned untouched. A value with exactly three
        /// dot-separated segments has only the last segment masked, keeping four characters at each
        /// end. Any other shape is masked as a whole with the same four-and-four rule.
        /// </summary>
        public static string MaskJWT(string jwt, bool sensitiveDataOnly = false, bool responseData = false)
        {
            string result;
            if (sensitiveDataOnly)
            {
                result = jwt;
            }
            else
            {
                string[] segments = jwt.Split('.', StringSplitOptions.None);
                if (segments.Length != 3)
                {
                    result = MaskString(jwt, 4, 4);
                }
                else
                {
                    segments[2] = MaskString(segments[2], 4, 4);
                    result = string.Join(".", segments);
                }
            }
            return result;
        }

        public static string MaskNumbers(string text)
        {
            if (numbersRegex == null)
            {
                numbersRegex = new Regex("\\d{7,}", RegexOptions.Compiled);
            }
            Regex regex = numbersRegex;
            // Each digit run keeps two characters at the start and four at the end, so a run of
            // exactly seven digits has one masked character and longer runs mask more.
            MatchEvaluator matchEvaluator = (Match match) => MaskString(match.Value, 2, 4);
            return regex.Replace(text, matchEvaluator);
        }

        /// <summary>
        /// Gives key the same delegate already registered under mappedAsKey. An unknown mappedAsKey
        /// throws KeyNotFoundException, and a key already present, compared case-insensitively,
        /// makes Dictionary.Add throw.
        /// </summary>
        public static void AddMaskingTypeMappingForApplication(string key, string mappedAsKey)
        {
            MaskDataMethods().Add(key, MaskDataMethods()[mappedAsKey]);
        }

        /// <summary>
        /// All work runs under maskDataMethodsLock, and the registry is built only on the first
        /// call. Later calls return the same dictionary. Builder methods such as MaskKey and
        /// MaskCard create a new delegate on each call, so their keys hold separate but equivalent
        /// delegates.
        /// </summary>
        private static Dictionary<string, MaskDataMethod> MaskDataMethods()
        {
            lock (maskDataMethodsLock)
            {
                if (maskHexTrackData == null)
                {
                    maskHexTrackData = delegate(string value, bool sensitiveDataOnly, bool responseData)
                    {
                        // The hex value is decoded to text and masked as track data. Then every
                        // "x" is replaced with "0" before encoding back to hex, so masked digits
                        // come out as the character 0. Any other lowercase x in the decoded text
                        // is changed too.
                        return MaskTrackData(value.HexToAscii(), sensitiveDataOnly ? false : true).Replace("x", "0").ToHex().RemoveHexWhitespace();
                    };
                }
                if (maskDukpt == null)
                {
                    maskDukpt = (string value, bool sensitiveDataOnly, bool responseData) => MaskDUPKT(value);
                }
                if (maskNumericValue == null)
                {
                    maskNumericValue = (string value, bool sensitiveDataOnly, bool responseData) => MaskNumeric(value, false);
                }
                if (maskTlv == null)
                {
                    maskTlv = (string value, bool sensitiveDataOnly, bool responseData) => MaskTLVString(value, sensitiveDataOnly, responseData);
                }
                if (maskEngineData == null)
                {
                    // Engine payloads always pass responseData as false, so error-message fields
                    // inside them are not masked whatever flag the caller gave.
                    maskEngineData = (string value, bool sensitiveDataOnly, bool responseData) => MaskData(value.ToDictionary(), sensitiveDataOnly, false).ToString();
                }
                if (maskDataMethods == null)
                {
                    // OrdinalIgnoreCase means "Merchant_Key" and "merchant_key" resolve to the
                    // same entry, and adding two keys that differ only in case would throw.
                    Dictionary<string, MaskDataMethod> dictionary = new Dictionary<string, MaskDataMethod>(StringComparer.OrdinalIgnoreCase);
                    dictionary.Add("xcheckimagefront", MaskCheckImage());
                    dictionary.Add("xcheckimagerear", MaskCheckImage());
                    dictionary.Add("umcheckimagefront", MaskCheckImage());
                    dictionary.Add("umcheckimagerear", MaskCheckImage());
                    dictionary.Add("xkey", MaskKey());
                    dictionary.Add("Merchant_Key", MaskKey());
                    dictionary.Add("umkey", MaskKey());
                    dictionary.Add("jwt", new MaskDataMethod(MaskJWT));
                    dictionary.Add("x_merchant", MaskKey());
                    dictionary.Add("x_login", MaskKey());
                    dictionary.Add("x_tran_key", MaskKey());
                    dictionary.Add("password", MaskKey());
                    dictionary.Add("un", MaskKey());
                    dictionary.Add("key", MaskKey());
                    dictionary.Add("provider_gatekey", MaskKey());
                    dictionary.Add("provider_gateid", MaskKey());
                    dictionary.Add("merchant_gatekey", MaskKey());
                    dictionary.Add("merchant_gateid", MaskKey());
                    dictionary.Add("xmerchantgatekey", MaskKey());
                    dictionary.Add("xmerchantgateid", MaskKey());
                    dictionary.Add("s.uid_uid", MaskKey());
                    dictionary.Add("xsecondarykeys", MaskKey());
                    dictionary.Add("xcardnum", MaskCard());
                    dictionary.Add("umcard", MaskCard());
                    dictionary.Add("account", MaskCard());
                    dictionary.Add("ccnum", MaskCard());
                    dictionary.Add("cardnum", MaskCard());
                    dictionary.Add("cardnumber", MaskCard());
                    dictionary.Add("x_card_num", MaskCard());
                    dictionary.Add("x_cc_number", MaskCard());
                    dictionary.Add("panes[payment][details][cc_number]", MaskCard());
                    dictionary.Add("cc", MaskCard());
                    dictionary.Add("ummagstripe", MaskCard());
                    dictionary.Add("xmagstripe", MaskCard());
                    dictionary.Add("trackdata", MaskCard());
                    dictionary.Add("umfullmagstripe", MaskCard());
                    dictionary.Add("xfullmagstripe", MaskCard());
                    dictionary.Add("track", MaskCard());
                    dictionary.Add("x_track1", MaskCard());
                    dictionary.Add("x_track2", MaskCard());
                    dictionary.Add("track2", MaskCard());
                    dictionary.Add("xaccount", MaskCard());
                    dictionary.Add("accountnumber", MaskCard());
                    dictionary.Add("magdata", MaskCard());
                    // These two tag keys use the strict card mask, which ignores sensitiveDataOnly
                    // and always masks.
                    dictionary.Add("xtag5a", StrictMaskCard());
                    dictionary.Add("xtag57", StrictMaskCard());
                    dictionary.Add("xtagdfef4d", maskHexTrackData);
                    dictionary.Add("dukpt", maskDukpt);
                    dictionary.Add("umdukpt", maskDukpt);
                    dictionary.Add("xdukpt", maskDukpt);
                    dictionary.Add("xtag9fa005", maskDukpt);
                    dictionary.Add("xtag99", maskDukpt);
                    dictionary.Add("pin", maskNumericValue);
                    dictionary.Add("xcvv", maskNumericValue);
                    dictionary.Add("umcvv2", maskNumericValue);
                    dictionary.Add("cv", maskNumericValue);
                    dictionary.Add("cvv2", maskNumericValue);
                    dictionary.Add("x_card_code", maskNumericValue);
                    dictionary.Add("x_security_code", maskNumericValue);
                    dictionary.Add("panes[payment][details][cc_cvv]", maskNumericValue);
                    dictionary.Add("xtag9f20", maskNumericValue);
                    dictionary.Add("cvnum", maskNumericValue);
                    dictionary.Add("ssl_cvv2cvc2", maskNumericValue);
                    dictionary.Add("xemvdata", maskTlv);
                    dictionary.Add("emvdata", maskTlv);
                    dictionary.Add("xtage1", maskTlv);
                    dictionary.Add("xtagffee01", maskTlv);
                    dictionary.Add("xtagff8105", maskTlv);
                    dictionary.Add("xtagff8106", maskTlv);
                    dictionary.Add("Request_Incoming", MaskRequestIncoming());
                    dictionary.Add("Request_Engine", maskEngineData);
                    dictionary.Add("Response_Engine", maskEngineData);
                    dictionary.Add("Response_Outgoing", maskEngineData);
                    dictionary.Add("Details", maskEngineData);
                    dictionary.Add("RequestIncomingTemp", MaskRequestIncoming());
                    dictionary.Add("extdata", MaskExtData());
                    dictionary.Add("xerror", MaskErrorMessage());
                    dictionary.Add("xname", MaskErrorMessage());
                    dictionary.Add("umerror", MaskErrorMessage());
                    dictionary.Add("umname", MaskErrorMessage());
                    dictionary.Add("x_error_message", MaskErrorMessage());
                    dictionary.Add("errormsg", MaskErrorMessage());
                    dictionary.Add("envTlv", maskTlv);
                    dictionary.Add("encrypteddata", MaskEncryptedData());
                    dictionary.Add("error", MaskErrorMessage());
                    // Instead of masking, this entry shortens the value with Truncate at 16 and a
                    // suffix that records the original length; null is returned as null.
                    dictionary.Add("keydata", delegate(string v, bool x, bool y)
                    {
                        if (v == null)
                        {
                            return null;
                        }
                        return v.Truncate(16, string.Format("...(Length={0})", v.Length));
                    });
                    maskDataMethods = dictionary;
                }
                return maskDataMethods;
            }
        }

        /// <summary>
        /// Unless sensitiveDataOnly is set, the value is replaced by "Length=" and its character
        /// count. A value that already contains "Length" in any case is returned as it is, so
        /// masking an already-masked value again does not replace it with the length of the
        /// "Length=…" text.
        /// </summary>
        private static MaskDataMethod MaskCheckImage()
        {
            return delegate(string value, bool sensitiveDataOnly, bool responseData)
            {
                string masked;
                if (sensitiveDataOnly)
                {
                    masked = value;
                }
                else if (value.Contains("Length", StringComparison.OrdinalIgnoreCase))
                {
                    masked = value;
                }
                else
                {
                    masked = solvodexCore.F("Length={0}", new object[]
                    {
                        value.Length
                    });
                }
                return masked;
            };
        }

        /// <summary>
        /// Checks run in order. With sensitiveDataOnly the value stays readable, as do values
        /// starting with "keyid_". Values over 15 characters that contain a digit have only their
        /// digits masked. Longer than 6 characters keeps the first six and word-masks the rest, so
        /// "abcdefgh12" becomes "abcdefxxxx". Six characters or fewer are word-masked entirely.
        /// </summary>
        private static MaskDataMethod MaskKey()
        {
            if (digitRegex == null)
            {
                digitRegex = new Regex("[0-9]", RegexOptions.Compiled);
            }
            return delegate(string value, bool sensitiveDataOnly, bool responseData)
            {
                string result2;
                if (sensitiveDataOnly)
                {
                    result2 = value;
                }
                else if (value.StartsWith("keyid_", StringComparison.OrdinalIgnoreCase))
                {
                    result2 = value;
                }
                else if (value.Length > 15 && digitRegex.IsMatch(value))
                {
                    result2 = MaskNumeric(value, false);
                }
                else if (value.Length > 6)
                {
                    result2 = value.xLeft(6) + MaskString(value.xRight(value.Length - 6), 0);
                }
                else
                {
                    result2 = MaskString(value, 0);
                }
                return result2;
            };
        }

        /// <summary>
        /// The payload format is guessed from its first and last characters: braces mean JSON and
        /// angle brackets mean XML. Anything else is parsed with ToDictionary as key-value text.
        /// JSON and XML results are HTML-encoded after masking, while the key-value result is not.
        /// A parse or masking failure is logged and the whole value falls back to MaskNumeric.
        /// </summary>
        private static MaskDataMethod MaskRequestIncoming()
        {
            return delegate(string value, bool sensitiveDataOnly, bool responseData)
            {
                string masked;
                try
                {
                    if (value.StartsWith("{") && value.EndsWith("}"))
                    {
                        masked = solvodexCore.HTMLEncode(MaskData(value.DeserializeJsonToDictionary("_"), sensitiveDataOnly, responseData).ToJSON());
                    }
                    else if (value.StartsWith("<") && value.EndsWith(">"))
                    {
                        masked = solvodexCore.HTMLEncode(MaskData(value.XMLToDictionary(), sensitiveDataOnly, responseData).DictionaryToXML());
                    }
                    else
                    {
                        masked = MaskData(value.ToDictionary(), sensitiveDataOnly, responseData).ToString();
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception e = ex;
                    modLogger.Logger.LogException(e, "MaskRequestIncoming");
                    masked = MaskNumeric(value, false);
                    ProjectData.ClearProjectError();
                }
                return masked;
            };
        }

        /// <summary>
        /// Magstripe detection comes first, so track data is masked even with sensitiveDataOnly,
        /// though the card number inside it is then left unmasked. Other values stay readable with
        /// sensitiveDataOnly. Values of 15 or more characters get the card mask. Shorter ones keep
        /// their last four characters through MaskNumeric.
        /// </summary>
        private static MaskDataMethod MaskCard()
        {
            return delegate(string value, bool sensitiveDataOnly, bool responseData)
            {
                string masked;
                if (solvodexParse.solvodexParse.IsMagstripe(value))
                {
                    try
                    {
                        masked = MaskTrackData(value, sensitiveDataOnly ? false : true);
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        Exception e = ex;
                        modLogger.Logger.LogException_LogOnly(e, "MaskCard");
                        masked = solvodexCore.MaskSensitiveData(value, false);
                        ProjectData.ClearProjectError();
                    }
                }
                else if (sensitiveDataOnly)
                {
                    masked = value;
                }
                else if (value.Length >= 15)
                {
                    masked = MaskCreditCard(value);
                }
                else
                {
                    masked = MaskNumeric(value, true);
                }
                return masked;
            };
        }

        /// <summary>
        /// Same as MaskCard but the flags are ignored: the card number in track data is always
        /// masked, and plain values are always masked, with 15 characters as the cutoff between the
        /// card and last-four masks.
        /// </summary>
        private static MaskDataMethod StrictMaskCard()
        {
            return delegate(string value, bool sensitiveDataOnly, bool responseData)
            {
                string masked;
                if (solvodexParse.solvodexParse.IsMagstripe(value))
                {
                    try
                    {
                        masked = MaskTrackData(value, true);
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        Exception e = ex;
                        modLogger.Logger.LogException_LogOnly(e, "StrictMaskCard");
                        masked = solvodexCore.MaskSensitiveData(value, false);
                        ProjectData.ClearProjectError();
                    }
                }
                else if (value.Length < 15)
                {
                    masked = MaskNumeric(value, true);
                }
                else
                {
                    masked = MaskCreditCard(value);
                }
                return masked;
            };
        }

        /// <summary>
        /// The value is treated as an XML fragment. If it contains an encoded '&lt;' or '&gt;', it
        /// is URL-decoded first and URL-encoded again after masking. Wrapping it in an XML root
        /// lets it parse as one document. Masking uses responseData false, and the entries are
        /// written back through DictToXML.
        /// </summary>
        private static MaskDataMethod MaskExtData()
        {
            return delegate(string value, bool sensitiveDataOnly, bool responseData)
            {
                bool wasUrlEncoded = false;
                if (value.Contains("%3C", StringComparison.OrdinalIgnoreCase) || value.Contains("%3E", StringComparison.OrdinalIgnoreCase))
                {
                    value = HttpUtility.UrlDecode(value);
                    wasUrlEncoded = true;
                }
                value = DictToXML(MaskData(string.Format("<XML>{0}</XML>", value).XMLToDictionary(), sensitiveDataOnly, false));
                if (wasUrlEncoded)
                {
                    value = HttpUtility.UrlEncode(value);
                }
                return value;
            };
        }

        /// <summary>
        /// Error and name fields are masked only for response data; request-side values pass
        /// through unchanged.
        /// </summary>
        private static MaskDataMethod MaskErrorMessage()
        {
            return delegate(string value, bool sensitiveDataOnly, bool responseData)
            {
                string masked;
                if (!responseData)
                {
                    masked = value;
                }
                else
                {
                    masked = solvodexCore.MaskSensitiveData(value, false);
                }
                return masked;
            };
        }

        /// <summary>
        /// Every digit becomes '*' through Replace0to9, whatever the flags are.
        /// </summary>
        private static MaskDataMethod MaskEncryptedData()
        {
            return (string value, bool sensitiveDataOnly, bool responseData) => solvodexCore.Replace0to9(value, "*");
        }

        /// <summary>
        /// token is a JSON path for SelectToken. Only a matched string token is digit-masked; other
        /// token types are left as they are. The document is always re-serialized with indentation,
        /// even when nothing matched, and JObject.Parse throws if item is not a JSON object.
        /// </summary>
        public static string MaskKeyInPayload(string item, string token)
        {
            JObject jobject = JObject.Parse(item);
            JToken jtoken = jobject.SelectToken(token);
            if (jtoken != null)
            {
                if (jtoken.Type == JTokenType.String)
                {
                    string value = MaskNumeric(jtoken.Value<string>(), false);
                    jtoken.Replace(value);
                }
            }
            return jobject.ToString(Newtonsoft.Json.Formatting.Indented, new JsonConverter[0]);
        }

        public static string MaskXML(Dictionary<string, MaskType> sensitiveFields, string xml)
        {
            return MaskXML(sensitiveFields, null, xml, EnumMaskingType.Sensitive);
        }

        public static string MaskXML(string[] dynamicFields, string xml)
        {
            return MaskXML(null, dynamicFields, xml, EnumMaskingType.Dynamic);
        }

        public static string MaskXML(IXMLMask iXml, string xml, EnumMaskingType maskingType)
        {
            return MaskXML(iXml.SensitiveFields, iXml.DynamicFields, xml, maskingType);
        }

        /// <summary>
        /// Copies the XML node by node from reader to writer, indented with CRLF. Element names and
        /// text, comments, processing instructions and the declaration are written. Each element's
        /// name sets maskType, and the next text node is masked by it and then resets it to None.
        /// maskType is reset only after a text node, so an element that sets it but has no text
        /// leaves it set for the following text.
        /// </summary>
        private static string MaskXML(Dictionary<string, MaskType> sensitiveFields, string[] dynamicFields, string xml, EnumMaskingType maskingType)
        {
            StringBuilder stringBuilder = new StringBuilder();
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(xml), null))
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, new XmlWriterSettings
                {
                    Indent = true,
                    NewLineChars = "\r\n"
                }))
                {
                    MaskType maskType = MaskType.None;
                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                xmlWriter.WriteStartElement(xmlReader.Name);
                                if (maskingType == EnumMaskingType.Dynamic)
                                {
                                    // Matching uses the element's qualified name exactly as it
                                    // appears, with the array's default string equality.
                                    if (dynamicFields.Contains(xmlReader.Name))
                                    {
                                        maskType = MaskType.Dynamic;
                                    }
                                }
                                else if (maskingType == EnumMaskingType.Sensitive)
                                {
                                    if (sensitiveFields.ContainsKey(xmlReader.Name))
                                    {
                                        maskType = sensitiveFields[xmlReader.Name];
                                    }
                                }
                                else
                                {
                                    maskType = MaskType.None;
                                }
                                // An empty element such as <a/> gives no EndElement node, so it
                                // has to be closed here or later elements would nest inside it.
                                if (xmlReader.IsEmptyElement)
                                {
                                    xmlWriter.WriteFullEndElement();
                                }
                                break;
                            case XmlNodeType.Text:
                                {
                                    string text = xmlReader.Value;
                                    switch (maskType)
                                    {
                                        case MaskType.None:
                                            break;
                                        case MaskType.CreditCard:
                                            text = MaskCreditCard(text);
                                            break;
                                        case MaskType.TrackData:
                                            {
                                                // Text starting with "B" gets a "%" added in front
                                                // before masking, and afterwards every "%B" is
                                                // turned back into "B", so the text comes back
                                                // without the added character.
                                                bool addedTrackSentinel = false;
                                                if (text.StartsWith("B", StringComparison.OrdinalIgnoreCase))
                                                {
                                                    text = "%" + text;
                                                    addedTrackSentinel = true;
                                                }
                                                text = MaskTrackData(text, true);
                                                if (addedTrackSentinel)
                                                {
                                                    text = text.Replace("%B", "B");
                                                    break;
                                                }
                                                break;
                                            }
                                        case MaskType.Numeric:
                                            text = MaskNumeric(text, false);
                                            break;
                                        case MaskType.EMV_TLV:
                                            text = MaskTLVString(text, false, false);
                                            break;
                                        case MaskType.Dynamic:
                                            text = MaskDynamic(text);
                                            break;
                                        case MaskType.CheckingAccount:
                                            text = solvodexCore.MaskedCCorAccountNumber(text, false, false, false);
                                            break;
                                        default:
                                            // Reached only by a MaskType value outside the
                                            // declared members; every named member has its own
                                            // case above.
                                            text = "[SENSITIVE DATA REMOVED]";
                                            break;
                                    }
                                    maskType = MaskType.None;
                                    xmlWriter.WriteString(text);
                                    break;
                                }
                            case XmlNodeType.ProcessingInstruction:
                            case XmlNodeType.XmlDeclaration:
                                xmlWriter.WriteProcessingInstruction(xmlReader.Name, xmlReader.Value);
                                break;
                            case XmlNodeType.Comment:
                                xmlWriter.WriteComment(xmlReader.Value);
                                break;
                            case XmlNodeType.EndElement:
                                xmlWriter.WriteFullEndElement();
                                break;
                        }
                    }
                }
            }
            return stringBuilder.ToString();
        }
    }
}
