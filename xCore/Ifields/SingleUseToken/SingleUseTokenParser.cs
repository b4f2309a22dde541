/*
 * Picks and builds the parser for a single-use token string by its format version, and holds the
 * parsing steps the versions share. Callers use Create, which checks the token and reads the
 * version from the metadata after the last semicolon. It then creates the matching subclass and
 * runs its IsValidFormat before returning it, and Parse is called on the result. Subclasses reuse
 * the protected data type, environment and version helpers, and read the raw string through Token.
 */
using System;
using System.Linq;

namespace xCore.Ifields.SingleUseToken
{
    public abstract class SingleUseTokenParser
    {
        public SingleUseTokenParser(string token)
        {
            this.Token = token;
        }

        public static SingleUseTokenParser Create(string token)
        {
            // Inputs that IsNullOrWhiteSpace rejects never reach Split.
            if (token.IsNullOrWhiteSpace())
            {
                throw new FormatException($"Invalid SUT ({token})");
            }

            var parts = token.Split(';');

            // Split always yields at least one element, so with no semicolon meta is the whole
            // token. The prefix test ignores case.
            var meta = parts.LastOrDefault();
            if (!meta.StartsWith("sut_", StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException($"Invalid SUT ({token})");
            }

            var tokenFormatVersion = GetTokenFormatVersion(meta);

            var concrete = GetConcreteSingleUseTokenParser(token, tokenFormatVersion);
            // The format check runs on the metadata only and throws a FormatException that carries
            // the full token.
            if (!concrete.IsValidFormat(meta))
            {
                throw new FormatException($"Invalid SUT Format ({token})");
            }

            return concrete;
        }

        public abstract SingleUseToken Parse();

        private static int GetTokenFormatVersion(string tokenMetadata)
        {
            var parts = tokenMetadata.Split('_');

            // parts[0] = 'sut'
            // parts[1] = token format version

            if (parts.Length < 2)
            {
                throw new FormatException("SUT format version not found");
            }

            return ParseTokenFormatVersion(parts[1]);
        }

        private static int ParseTokenFormatVersion(string tokenFormatVersion)
        {
            var formatVersion = 0;

            // A failed TryParse leaves 0, so "x1" and "00" both end in the same not-found
            // FormatException, while "01" parses to 1.
            int.TryParse(tokenFormatVersion, out formatVersion);

            if (formatVersion == 0)
            {
                throw new FormatException("SUT format version not found");
            }

            return formatVersion;
        }

        protected static int ParseTokenFormatVersion(string tokenFormatVersion, int expectedFormatVersion)
        {
            var formatVersion = 0;

            int.TryParse(tokenFormatVersion, out formatVersion);

            if (formatVersion == 0)
            {
                throw new FormatException($"SUT format version not found. Expected '{expectedFormatVersion}'");
            }

            return formatVersion;
        }

        private static SingleUseTokenParser GetConcreteSingleUseTokenParser(string token, int formatVersion)
        {
            switch (formatVersion)
            {
                case 1:
                    return new SingleUseTokenFormatVersion1Parser(token);
                case 2:
                    return new SingleUseTokenFormatVersion2Parser(token);
                default:
                    // Any other version, such as 3, stops here.
                    throw new FormatException(string.Format("Invalid SUT Format Version ({0})", formatVersion));
            }
        }

        protected TokenDataType ParseTokenDataType(string dataType)
        {
            // Matching ignores case through ToLower. Unknown types throw ArgumentException, not
            // FormatException, so callers that catch only FormatException miss it.
            switch (dataType.ToLower())
            {
                case "cc":
                    return TokenDataType.CreditCard;
                case "cvv":
                    return TokenDataType.Cvv;
                case "ach":
                    return TokenDataType.CheckingAccount;
                default:
                    throw new ArgumentException($"Invalid token data type ({dataType})");
            }
        }

        protected solvodexCore.EnumDataEnvironment ParseTokenDataEnvironment(int dataEnvironmentCode)
        {
            // Code 1 maps to PRD, 2 to DEV and 3 to TST. Anything else throws ArgumentException.
            switch (dataEnvironmentCode)
            {
                case 1:
                    return solvodexCore.EnumDataEnvironment.PRD;
                case 2:
                    return solvodexCore.EnumDataEnvironment.DEV;
                case 3:
                    return solvodexCore.EnumDataEnvironment.TST;
                default:
                    throw new ArgumentException($"Invalid token data type ({dataEnvironmentCode})");
            }
        }

        protected abstract bool IsValidFormat(string tokenMetaData);

        #region Properties

        protected String Token { get; set; }
        #endregion
    }
}
