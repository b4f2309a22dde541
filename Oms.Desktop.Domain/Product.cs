/*
 * Holds a catalogue product whose constructor first normalises SKU and name, then throws on any
 * invalid field before assigning properties, so no half-built instance results.
 */
namespace Oms.Domain;

public sealed record Product
{
    public Guid Id { get; }
    public string Sku { get; }
    public string Name { get; }
    public long PriceMinor { get; }
    public int PhysicalOnHand { get; }
    public string ImagePath { get; }

    public Product(Guid id, string sku, string name, long priceMinor, int physicalOnHand = 0, string imagePath = "")
    {
        if (id == Guid.Empty) throw new ArgumentException("Product ID is required.", nameof(id));

        // Null becomes empty so the checks below reject it; for example " ab-1 " is stored as
        // "AB-1".
        sku = (sku ?? "").Trim().ToUpperInvariant();
        name = (name ?? "").Trim();

        // Length is checked after trimming, so whitespace-only input fails, and
        // IsAsciiLetterOrDigit rejects non-ASCII letters and digits.
        if (sku.Length is < 1 or > 64 || sku.Any(c => !char.IsAsciiLetterOrDigit(c) && c != '-' && c != '_' && c != '.'))
            throw new ArgumentException("SKU must contain 1–64 letters, digits, dots, hyphens or underscores.", nameof(sku));

        if (name.Length is < 1 or > 200)
            throw new ArgumentException("Name must contain 1–200 characters.", nameof(name));

        if (priceMinor < 0) throw new ArgumentOutOfRangeException(nameof(priceMinor), "Price cannot be negative.");
        if (physicalOnHand < 0) throw new ArgumentOutOfRangeException(nameof(physicalOnHand), "Physical stock cannot be negative.");

        Id = id;
        Sku = sku;
        Name = name;
        PriceMinor = priceMinor;
        PhysicalOnHand = physicalOnHand;
        // The image path is not validated; null is stored as empty.
        ImagePath = imagePath ?? "";
    }
}
