/*
 * Turns a version 1 single-use token string into a SingleUseToken, after
 * SingleUseTokenParser.Create has picked this class and IsValidFormat has accepted the metadata.
 * Parse keeps everything before the last semicolon as masked data and reads fields from fixed
 * underscore-separated positions in the trailing metadata. The helpers turn a bad segment into a
 * FormatException that names it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace xCore.Ifields.SingleUseToken;

public class SingleUseTokenFormatVersion1Parser : SingleUseTokenParser
{
    internal SingleUseTokenFormatVersion1Parser(string token)
        : base(token)
    {
    }

    public override SingleUseToken Parse()
    {
        var token = new SingleUseToken();

        var parts = Token.Split(';');

        // Inner semicolons survive the rejoin. A token with no semicolon gives empty masked data
        // and uses the whole string as metadata.
        token.MaskedData = string.Join(";", parts.Take(parts.Length - 1));

        var meta = parts.Last().Split('_');

        // meta[0] = 'sut'
        // meta[1] = sut format version = '01'

        token.FormatVersion = ParseTokenFormatVersion(meta[1], 1);
        // In version 1 the order is type, key index, environment, created time, TTL, GUID, region
        // and signature at indexes 2 to 9. Fewer segments raise IndexOutOfRangeException.
        token.TokenDataType = ParseTokenDataType(meta[2]);
        token.ClientSideEncryptionKeyIndex = ParseClientSideEncryptionKeyIndex(meta[3]);
        token.DataEnvironment = ParseDataEnvironment(meta[4]);
        token.CreatedDate = ParseCreatedDate(meta[5]);
        token.TimeToLive = ParseTtl(meta[6]);
        token.Guid = meta[7];
        // The stored region is Rot of the segment with 13, not the raw text.
        token.AwsRegion = solvodexExtensions.Rot(meta[8], 13);
        token.Signature = meta[9];

        return token;
    }

    private int ParseClientSideEncryptionKeyIndex(string cseKeyIndex)
    {
        var index = 0;
        if (!int.TryParse(cseKeyIndex, out index))
        {
            throw new FormatException($"Invalid token client side encryption key index ({cseKeyIndex})");
        }

        return index;
    }

    private solvodexCore.EnumDataEnvironment ParseDataEnvironment(string dataEnvironmentCode)
    {
        var env = 0;
        if (!int.TryParse(dataEnvironmentCode, out env))
        {
            throw new FormatException($"Invalid data environment code ({dataEnvironmentCode})");
        }

        return ParseTokenDataEnvironment(env);
    }

    private DateTime ParseCreatedDate(string createdDateAsIso8601)
    {
        try
        {
            // The segment must be eight date digits, a literal T, six time digits and Z, with
            // nothing else.
            return DateTime.ParseExact(createdDateAsIso8601, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
        catch (Exception ex)
        {
            throw new FormatException($"Could not parse token created date ({createdDateAsIso8601})");
        }
    }

    private int ParseTtl(string ttl)
    {
        var value = 0;
        if (!int.TryParse(ttl, out value))
        {
            throw new FormatException($"Invalid token ttl ({ttl})");
        }

        return value;
    }

    protected override bool IsValidFormat(string tokenMetaData)
    {
        return Regex.IsMatch(tokenMetaData.Trim(), @"sut_01_[a-z]*_[0-9]_[0-9]+_[0-9]{8}T[0-9]{6}Z_[0-9]*_[a-z0-9]*_[a-z0-9]*_[a-f0-9]*");
    }
}
