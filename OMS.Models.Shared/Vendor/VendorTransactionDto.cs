/*
 * One row of a vendor's transaction list, covering documents of several business object types with
 * dates, amounts, status, aging, email state and links to other documents.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Vendor;

public class VendorTransactionDto : NameDto
{
    /// <summary>
    /// Type holds the enum value and TypeStr a separate text form; nothing here keeps them matched.
    /// </summary>
    public BusinessObjectType Type { get; set; }
    public string TypeStr { get; set; }
    public long VendorId { get; set; }
    public string VendorName { get; set; }
    public string ReferenceNumber { get; set; }
    public DateTime? Date { get; set; }
    public DateTime? DueDate { get; set; }
    public string Memo { get; set; }
    public decimal? Total { get; set; }
    public decimal? OpenBalance { get; set; }
    public string Status { get; set; }
    public int Aging { get; set; }
    public DateTime? LastEmailDate { get; set; }
    public DateTime? EmailScheduleDate { get; set; }
    public bool IsFailedEmail { get; set; }
    public string PaymentPartType { get; set; }
    public string PaymentPartNumber { get; set; }
    public decimal? DepositDue { get; set; }
    public IList<NameDto> LinkedSlt { get; set; }
    public IList<NameDto> LinkedPurchaseOrders { get; set; }
}
