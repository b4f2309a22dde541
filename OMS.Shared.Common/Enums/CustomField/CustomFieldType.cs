using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.CustomField;

/// <summary>
/// Numbering skips 6 to 9. Values from 10 on are generic field kinds; 1 to 5 are fixed system
/// fields.
/// </summary>
public enum CustomFieldType
{
    [Name(" ")]
    None = 0,

    [Name("Customer Invoice #")]
    CustomerInvoiceNumber = 1,

    [Name("Vendor PO #")]
    VendorPO = 2,

    [Name("Customer PO #")]
    CustomerPO = 3,

    [Name("Tag")]
    Tag = 4,

    [Name("Ship Date")]
    ShipDate = 5,

    /// <summary>
    /// Plain single-line text (legacy 'string' literal value preserved for backwards compatibility).
    /// </summary>
    [Name("Text")]
    Text = 10,

    /// <summary>
    /// Numeric value stored as text in the column with Numeric=true (server-validated as decimal).
    /// </summary>
    [Name("Number")]
    Number = 11,

    /// <summary>
    /// ISO 8601 date string (yyyy-MM-dd) stored as text in the column.
    /// </summary>
    [Name("Date")]
    Date = 12,

    /// <summary>
    /// Single-select chip list. Defined options live in CustomFieldMetadataJson; the column stores the chosen value as a string.
    /// </summary>
    [Name("Dropdown")]
    Dropdown = 13,

    /// <summary>
    /// Boolean. Stored as text "true"/"false" in the column.
    /// </summary>
    [Name("Checkbox")]
    Checkbox = 14,

    /// <summary>
    /// File attachment placeholder. Column stores the file id / URL; the storage layer is intentionally not included here.
    /// </summary>
    [Name("File")]
    File = 15,

    /// <summary>
    /// Decimal currency amount (server-validated as decimal).
    /// </summary>
    [Name("Amount")]
    Amount = 16,

    /// <summary>
    /// Email address string with format validation at create/update time.
    /// </summary>
    [Name("Email")]
    Email = 17,

    /// <summary>
    /// Phone number string with format validation at create/update time.
    /// </summary>
    [Name("Phone")]
    Phone = 18,

    /// <summary>
    /// Free-form address string.
    /// </summary>
    [Name("Address")]
    Address = 19,

    /// <summary>
    /// URL string with format validation at create/update time.
    /// </summary>
    [Name("Website")]
    Website = 20,

    /// <summary>
    /// Multi-select chip list. Defined options live in CustomFieldMetadataJson; the column stores the chosen values as a pipe-separated string.
    /// </summary>
    [Name("Multi-select")]
    MultiSelect = 21,

    /// <summary>
    /// List of toggle values. Column stores the chosen values as a pipe-separated string.
    /// </summary>
    [Name("Checklist")]
    Checklist = 22,
}
