/*
 * Picks the default manifest PDF layout: general is zero, zone-grouped is one.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum DefaultManifestPdf
{
    [Name("General Manifest PDF")]
    GeneralManifestPdf = 0,
    [Name("Manifest PDF Grouped by Zone")]
    ManifestPdfGroupedByZone = 1
}
