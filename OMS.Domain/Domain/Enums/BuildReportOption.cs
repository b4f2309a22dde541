/*
 * Report-building choices. None through AllBucketsIncludingProforma take the implicit values 0 to
 * 5. Regular, Template and PreviewSelectedWithItems are pinned at 7, 8 and 9, so no member has the
 * value 6.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Domain.Enums;

public enum BuildReportOption
{
    None,
    [Name("Active Bucket")]
    ActiveBucket,
    [Name("All Processed Buckets")]
    ProcessedBuckets,
    [Name("All Buckets, including Draft")]
    AllBucketsIncludingDraft,
    [Name("All Buckets")]
    AllBuckets,
    [Name("All Buckets, including Proforma ")]
    AllBucketsIncludingProforma,

    [Name("Regular")]
    Regular = 7,
    Template = 8,
    [Name("Preview Selected With Items")]
    PreviewSelectedWithItems = 9,
}
