namespace OMS.Shared.Common.Helpers;

//The encoded values excerpt from
//https://developers.google.com/maps/documentation/utilities/polylinealgorithm

/// <summary>
/// Encodes and decodes a sequence of points into a compact string format using the
/// <see href="https://developers.google.com/maps/documentation/utilities/polylinecoding">
/// Encoded Polyline Algorithm Format</see>. At 1e-5 precision the encoded output is
/// typically much smaller than JSON serialization, which makes it a better fit than
/// JSON for large polylines.
/// <para>
/// Single-instance, stateless, thread-safe — safe to register as a singleton
/// (e.g. <c>services.AddSingleton&lt;PolylineCodec&gt;()</c>) and inject anywhere.
/// No DI dependencies; the encode/decode logic and reasons for picking this
/// format live here so producers and consumers can never drift apart.
/// </para>
/// </summary>
public class PolylineCodec
{
    // 5-decimal-degree precision (~1.1 m at the equator). Comfortable for transit /
    // bus geometry and pairs with the "Encoded Polyline" Google Maps library format.
    private const decimal Precision = 100000m;

    /// <summary>
    /// Encodes an ordered list of <c>(latitude, longitude)</c> points into an encoded polyline string.
    /// </summary>
    public string Encode(IList<(decimal LatitudeData, decimal LongitudeData)> points)
    {
        if (points == null || points.Count == 0)
        {
            return string.Empty;
        }

        var sb = new System.Text.StringBuilder();
        var previousLatitude = 0;
        var previousLongitude = 0;

        foreach (var point in points)
        {
            // Degrees scale to integers at five decimals, so 38.5 becomes 3850000; Math.Round on
            // decimal rounds halves to even.
            var latitude = (int)Math.Round(point.LatitudeData * Precision);
            var longitude = (int)Math.Round(point.LongitudeData * Precision);

            // Only the difference from the previous point is written, which keeps consecutive
            // nearby points to a few characters.
            EncodeValue(sb, latitude - previousLatitude);
            EncodeValue(sb, longitude - previousLongitude);

            previousLatitude = latitude;
            previousLongitude = longitude;
        }

        return sb.ToString();
    }

    /// <summary>
    /// Decodes an encoded polyline string back into an ordered list of <c>(latitude, longitude)</c> points.
    /// Returns an empty list for empty/null input.
    /// </summary>
    public IList<(decimal LatitudeData, decimal LongitudeData)> Decode(string encoded)
    {
        var result = new List<(decimal LatitudeData, decimal LongitudeData)>();
        if (string.IsNullOrEmpty(encoded))
        {
            return result;
        }

        var index = 0;
        var latitude = 0;
        var longitude = 0;

        // Values are read in pairs; input ending mid-pair or mid-value throws
        // IndexOutOfRangeException.
        while (index < encoded.Length)
        {
            latitude += DecodeValue(encoded, ref index);
            longitude += DecodeValue(encoded, ref index);

            result.Add(((decimal)latitude / Precision, (decimal)longitude / Precision));
        }

        return result;
    }

    private int DecodeValue(string encoded, ref int index)
    {
        var result = 0;
        var shift = 0;
        int b;

        do
        {
            // Each character carries five data bits offset by 63; the 0x20 bit marks that more
            // chunks follow.
            b = encoded[index++] - 63;
            result |= (b & 0x1f) << shift;
            shift += 5;
        }
        while (b >= 0x20);

        // The low bit holds the sign: even values decode to value/2, odd ones to the bitwise
        // complement, so 3 gives -2.
        return (result & 1) == 0 ? result >> 1 : ~(result >> 1);
    }

    private void EncodeValue(System.Text.StringBuilder builder, int value)
    {
        // Shifting left and complementing negatives puts the sign in bit 0, e.g. -1 becomes 1 and
        // 1 becomes 2.
        var zigZag = value < 0 ? ~(value << 1) : value << 1;

        while (zigZag >= 0x20)
        {
            builder.Append((char)((0x20 | (zigZag & 0x1f)) + 63));
            zigZag >>= 5;
        }

        // The final chunk has no 0x20 bit, which is how DecodeValue knows the value ended.
        builder.Append((char)(zigZag + 63));
    }
}
