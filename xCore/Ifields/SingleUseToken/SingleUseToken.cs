/*
 * Represents a single-use token string made of masked data, a semicolon, and then an
 * underscore-joined metadata block that begins with sut; the code converts between that string and
 * its parsed fields. Parse hands the text to SingleUseTokenParser.Create and calls Parse on
 * whatever that returns. The format-version-1 parser here splits the block by position, and
 * TokenDataType.ExtraDataPartsCount decides how many type-specific parts sit in the middle.
 * ToString rebuilds the same layout. IsValid hashes that rebuilt string, minus its signature,
 * together with a secret, and compares the result to the stored signature, so changing any field
 * after parsing changes the outcome. IsExpired measures CreatedDate plus TimeToLive seconds
 * against the local clock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
using xCore;
using static xCore.solvodexCore;

namespace xCore.Ifields.SingleUseToken
{
    public class SingleUseToken
    {
        private TokenDataType _TokenDataType;
        private string _MaskedData;
        internal int FormatVersion;
        internal EnumDataEnvironment DataEnvironment;

        internal string MaskedData
        {
            get
            {
                return _MaskedData;
            }

            set
            {
                _MaskedData = value;
            }
        }

        internal int ClientSideEncryptionKeyIndex
        {
            get
            {
                return _ClientSideEncryptionKeyIndex;
            }

            set
            {
                _ClientSideEncryptionKeyIndex = value;
            }
        }

        public TokenDataType TokenDataType
        {
            get
            {
                return _TokenDataType;
            }

            internal set
            {
                _TokenDataType = value;
            }
        }

        /// <summary>
        /// Holds the type-specific parts in token order, and ToString writes them back between the
        /// type code and the environment code.
        /// </summary>
        internal IEnumerable<string> TokenDataTypeSpecificData
        {
            get
            {
                return _TokenDataTypeSpecificData;
            }

            set
            {
                _TokenDataTypeSpecificData = value;
            }
        }

        internal DateTime CreatedDate
        {
            get
            {
                return _CreatedDate;
            }

            set
            {
                _CreatedDate = value;
            }
        }

        internal int TimeToLive
        {
            get
            {
                return _TimeToLive;
            }

            set
            {
                _TimeToLive = value;
            }
        }

        internal string AwsRegion
        {
            get
            {
                return _AwsRegion;
            }

            set
            {
                _AwsRegion = value;
            }
        }

        internal string Guid
        {
            get
            {
                return _Guid;
            }

            set
            {
                _Guid = value;
            }
        }

        internal string Signature
        {
            get
            {
                return _Signature;
            }

            set
            {
                _Signature = value;
            }
        }

        public static SingleUseToken Parse(string token)
        {
            return SingleUseTokenParser.Create(token).Parse();
        }

        public bool IsExpired()
        {
            var expirationDate = CreatedDate.AddSeconds(TimeToLive);
            // True only once the current time is strictly past expiry. A token created at 10:00:00
            // with TimeToLive 600 expires at 10:10:00, and at exactly 10:10:00 this still returns
            // false.
            return DateTime.Compare(DateTime.Now, expirationDate) > 0;
        }

        public bool IsValid(string secret)
        {
            // The hashed text is the full ToString output with the underscore and signature
            // removed, followed directly by the secret. The hash is lowercased, and the comparison
            // ignores case as well.
            return string.Equals(solvodexCore.SHA256((ToString().Replace("_" + Signature, "") + secret).GetBytes()).ToLower(), Signature, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsSingleUseToken(string token)
        {
            // Looks only at the text after the last semicolon, so XXXX;sut_01_... qualifies. A
            // string without that prefix in its last segment does not, and neither does a null,
            // empty or whitespace string.
            return !token.IsNullOrWhiteSpace() && (token.Split(';').LastOrDefault() ?? "").StartsWith("sut_", StringComparison.OrdinalIgnoreCase);
        }

        private int _ClientSideEncryptionKeyIndex;

        private IEnumerable<string> _TokenDataTypeSpecificData;

        private DateTime _CreatedDate;

        private int _TimeToLive;

        private string _AwsRegion;

        private string _Guid;

        private string _Signature;

        public SingleUseToken()
        {
        }

        public override string ToString()
        {
            var cipherTextParts = new List<string>();

            cipherTextParts.Add("sut");
            // Padded to two digits, so version 1 becomes 01, the same form the version-1 format
            // pattern expects.
            cipherTextParts.Add(FormatVersion.ToString().PadLeft(2, '0'));

            // CSE key index token part added in format version 2.
            if (FormatVersion == 2)
            {
                // Only version 2 includes this part, so a version-1 token is rebuilt without it.
                cipherTextParts.Add(ClientSideEncryptionKeyIndex.ToString());
            }

            cipherTextParts.Add(TokenDataTypeToStringForSUT(TokenDataType));

            // The type-specific parts go in unchanged and in order. A null sequence makes AddRange
            // throw.
            cipherTextParts.AddRange(TokenDataTypeSpecificData);

            // PRD, DEV and TST become 01, 02 and 03. Any other environment throws from
            // GetDataEnvironmentCode.
            cipherTextParts.Add(GetDataEnvironmentCode(DataEnvironment).ToString().PadLeft(2, '0'));
            // Converted to UTC and written as eight date digits, a T, six time digits and a
            // literal Z, the same pattern ParseCreatedDate reads back.
            cipherTextParts.Add(CreatedDate.ToUniversalTime().ToString("yyyyMMddTHHmmssZ"));
            // Padded to four digits, so 600 seconds becomes 0600. A value above 9999 comes out
            // longer than four digits.
            cipherTextParts.Add(TimeToLive.ToString().PadLeft(4, '0'));
            // The parser applies the same Rot(13) call to this stored part.
            cipherTextParts.Add(AwsRegion.Rot(13));
            cipherTextParts.Add(Guid);
            cipherTextParts.Add(Signature);

            // MaskedData comes first and the metadata last, which is the layout IsSingleUseToken
            // and the parser rely on when they take the final semicolon-separated part.
            return string.Concat(MaskedData, ";", string.Join("_", cipherTextParts));
        }

        private int GetDataEnvironmentCode(EnumDataEnvironment dataEnvironment)
        {
            switch (dataEnvironment)
            {
                case EnumDataEnvironment.PRD:
                    {
                        return 1;
                    }

                case EnumDataEnvironment.DEV:
                    {
                        return 2;
                    }

                case EnumDataEnvironment.TST:
                    {
                        return 3;
                    }

                default:
                    {
                        throw new Exception(string.Format("Unsupported data environment ({0})", dataEnvironment));
                    }
            }
        }

        private string TokenDataTypeToStringForSUT(TokenDataType tokenDataType)
        {
            switch (tokenDataType)
            {
                case TokenDataType.CreditCard:
                    {
                        return "cc";
                    }

                case TokenDataType.Cvv:
                    {
                        return "cvv";
                    }

                case TokenDataType.CheckingAccount:
                    {
                        return "ach";
                    }

                default:
                    {
                        throw new ArgumentException(string.Format("Unsupported TokenDataType ({0})", tokenDataType));
                    }
            }
        }
    }

    public class SingleUseTokenFormatVersion1Parser : SingleUseTokenParser
    {
        internal SingleUseTokenFormatVersion1Parser(string token) : base(token)
        {
        }

        public override SingleUseToken Parse()
        {
            var parts = Token.Split(';');

            var metaData = parts.Last();
            var singleUseToken = new SingleUseToken();


            // Everything before the last semicolon is rejoined with semicolons, so masked data
            // that itself contains semicolons stays whole.
            singleUseToken.MaskedData = string.Join(";", parts.Take(parts.Length - 1).ToArray());

            var tokenParts = metaData.Split('_');

            // Index 0 holds the sut prefix and is not checked here. The version comes from
            // ParseTokenFormatVersion, and ClientSideEncryptionKeyIndex is not read on this path,
            // so it stays 0.
            singleUseToken.FormatVersion = ParseTokenFormatVersion(tokenParts[1], 1);
            singleUseToken.TokenDataType = ParseTokenDataType(tokenParts[2]);

            // Every later index shifts by this count. With no extra parts, the environment sits at
            // index 3 and the signature at 8; with two extra parts, they sit at 5 and 10. A
            // metadata block with too few parts throws IndexOutOfRangeException.
            var extraDataPartsCount = singleUseToken.TokenDataType.ExtraDataPartsCount();

            // Skip and Take are deferred, so this sequence reads from tokenParts each time it is
            // enumerated, as ToString does.
            singleUseToken.TokenDataTypeSpecificData = tokenParts.Skip(3).Take(extraDataPartsCount);

            singleUseToken.DataEnvironment = ParseDataEnvironment(tokenParts[3 + extraDataPartsCount]);
            singleUseToken.CreatedDate = ParseCreatedDate(tokenParts[4 + extraDataPartsCount]);
            singleUseToken.TimeToLive = ParseTtl(tokenParts[5 + extraDataPartsCount]);
            singleUseToken.AwsRegion = tokenParts[6 + extraDataPartsCount].Rot(13);
            singleUseToken.Guid = tokenParts[7 + extraDataPartsCount];
            singleUseToken.Signature = tokenParts[8 + extraDataPartsCount];
            return singleUseToken;
        }

        private int ParseFormatVersion(string formatVersion)
        {
            var version = 0;
            if (!int.TryParse(formatVersion, out version))
            {
                throw new FormatException(string.Format("Invalid format version ({0}). Expected '1'", formatVersion));
            }
            return version;
        }

        private int ParseClientSideEncryptionKeyIndex(string cseKeyIndex)
        {
            var version = 0;
            if (!int.TryParse(cseKeyIndex, out version))
            {
                throw new FormatException(string.Format("Invalid token client side encryption key index ({0})", cseKeyIndex));
            }
            return version;
        }

        private EnumDataEnvironment ParseDataEnvironment(string dataEnvironmentCode)
        {
            var code = 0;
            if (!int.TryParse(dataEnvironmentCode, out code))
            {
                throw new FormatException(string.Format("Invalid data environment code ({0})", dataEnvironmentCode));
            }

            // The digits are parsed first, so 02 becomes 2 before ParseTokenDataEnvironment maps
            // the number.
            return ParseTokenDataEnvironment(code);
        }

        private DateTime ParseCreatedDate(string createdDateAsIso8601)
        {
            try
            {
                // T and Z are literal characters in this custom format, and InvariantCulture keeps
                // the parse independent of the machine's culture.
                return DateTime.ParseExact(createdDateAsIso8601, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture, DateTimeStyles.None);
            }
            catch (Exception ex)
            {
                // Any parse failure is rethrown as a FormatException that quotes the offending
                // text, without the original exception attached as inner.
                throw new FormatException(string.Format("Could not parse token created date ({0})", createdDateAsIso8601));
            }
        }

        private int ParseTtl(string ttl)
        {
            var timeToLive = 0;
            if (!int.TryParse(ttl, out timeToLive))
            {
                throw new FormatException(string.Format("Invalid token ttl ({0})", ttl));
            }
            // For example, 0600 yields 600 seconds.
            return timeToLive;
        }

        protected override bool IsValidFormat(string tokenMetaData)
        {
            // The pattern has no anchors, so it can match anywhere in the trimmed text. It
            // requires version 01, lowercase type and extra parts, an environment of 01 to 03,
            // eight date digits and six time digits, a four-digit TTL, and a lowercase region. It
            // also requires a 32-character and then a 64-character lowercase hex part.
            return Regex.IsMatch(Strings.Trim(tokenMetaData), @"sut_01_[a-z_]*_0[1-3]_[0-9]{8}T[0-9]{6}Z_[0-9]{4}_[a-z0-9-]*_[a-f0-9]{32}_[a-f0-9]{64}");
        }
    }
}
