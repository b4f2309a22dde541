/*
 * Turns a version 2 single-use token into a SingleUseToken; its metadata carries a variable number
 * of type-specific segments after the data type. Parse reads version, key index and type from
 * fixed positions. It then asks TokenDataTypeExtensions how many extra segments that type has and
 * reads the remaining fields relative to that offset. The private helpers turn bad segments into
 * FormatException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace xCore.Ifields.SingleUseToken;

public class SingleUseTokenFormatVersion2Parser : SingleUseTokenParser
{
    internal SingleUseTokenFormatVersion2Parser(string token)
        : base(token)
    {
    }

    public override SingleUseToken Parse()
    {
        var token = new SingleUseToken();

        var parts = Token.Split(';');

        token.MaskedData = string.Join(";", parts.Take(parts.Length - 1));

        var meta = parts.Last().Split('_');

        // meta[0] = 'sut'
        // meta[1] = sut format version = '02'

        token.FormatVersion = ParseTokenFormatVersion(meta[1], 2);
        token.ClientSideEncryptionKeyIndex = ParseClientSideEncryptionKeyIndex(meta[2]);
        token.TokenDataType = ParseTokenDataType(meta[3]);

        var tokenExtraDataCount = TokenDataTypeExtensions.ExtraDataPartsCount(token.TokenDataType);

        // Skip and Take are deferred, so TokenDataTypeSpecificData re-reads the local meta array
        // whenever it is enumerated.
        token.TokenDataTypeSpecificData = meta.Skip(4).Take(tokenExtraDataCount);

        // For cc the offset is 6, which puts environment, created time, TTL, region, GUID and
        // signature at indexes 6 to 11. For cvv and ach these fields start at index 4.
        var offset = 4 + tokenExtraDataCount;

        token.DataEnvironment = ParseDataEnvironment(meta[offset]);
        token.CreatedDate = ParseCreatedDate(meta[offset + 1]);
        token.TimeToLive = ParseTtl(meta[offset + 2]);
        // Unlike version 1, the region comes before the GUID here, and it is stored after Rot with
        // 13.
        token.AwsRegion = solvodexExtensions.Rot(meta[offset + 3], 13);
        token.Guid = meta[offset + 4];
        token.Signature = meta[offset + 5];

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
        // Environment must be 01 to 03, TTL exactly four digits, GUID 32 hex digits, and the
        // signature must be hex. Only the metadata is checked, not the masked data.
        return Regex.IsMatch(tokenMetaData.Trim(), @"sut_02_[0-9]*_[a-z_]*_0[1-3]_[0-9]{8}T[0-9]{6}Z_[0-9]{4}_[a-z0-9-]*_[a-f0-9]{32}_[a-f0-9]{64}");
    }
}
