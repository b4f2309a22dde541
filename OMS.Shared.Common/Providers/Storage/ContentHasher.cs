/*
 * ComputeHash takes the SHA-256 of a stream from its current position to the end, restores that
 * position and returns lowercase hex. Only Regular attachments get a dedup hash; other kinds get
 * null.
 */
using System.Security.Cryptography;

using OMS.Shared.Common.Enums.Storage;

namespace OMS.Shared.Common.Providers.Storage;

public class ContentHasher
{
    public string ComputeHash(Stream stream)
    {
        long oldPosition = stream.Position;
        byte[] hashBytes = SHA256.HashData(stream);
        stream.Position = oldPosition;

        return Convert.ToHexString(hashBytes).ToLowerInvariant();
    }
    public string? ComputeDedupHash(Stream stream, EmailAttachmentKind kind) => kind switch
    {
        EmailAttachmentKind.Regular => ComputeHash(stream),
        _ => null
    };
    /// <summary>
    /// For example, hash "ab12" with "Report.PDF" gives "ab12|report.pdf", and a null name leaves
    /// nothing after '|'.
    /// </summary>
    public string BuildContentKey(string contentHash, string originalFileName)
        => $"{contentHash}|{(originalFileName ?? string.Empty).ToLowerInvariant()}";
}
