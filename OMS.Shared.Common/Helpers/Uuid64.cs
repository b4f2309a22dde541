using System.Security.Cryptography;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Makes 64-bit ids: the milliseconds since 2020-01-01 UTC in the high bits and 22 random bits
/// below. Within one instance the ids only grow, so two calls in the same millisecond still
/// differ.
/// </summary>
public class Uuid64
{
    private const int RandomBits = 22;

    private static readonly DateTime Epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private readonly object _lock = new object();

    private ulong _last;

    public ulong GenerateUuid64()
    {
        var milliseconds = (ulong)(DateTime.UtcNow - Epoch).TotalMilliseconds;
        var random = (ulong)RandomNumberGenerator.GetInt32(1 << RandomBits);
        var value = (milliseconds << RandomBits) | random;

        lock (_lock)
        {
            if (value <= _last)
            {
                value = _last + 1;
            }

            _last = value;
            return value;
        }
    }
}
