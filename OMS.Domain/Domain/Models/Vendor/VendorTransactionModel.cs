/*
 * Describes one vendor transaction row: its type, reference, dates, aging, amounts, status, email
 * state and the documents linked to it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.Vendor;

public class VendorTransactionModel : NameModel
{
    public VendorTransactionModel() : base()
    {
        // Both link lists start empty, so readers can enumerate them without a null check unless a
        // caller sets them to null.
        LinkedSlt = new List<NameDto>();
        LinkedPurchaseOrders = new List<NameDto>();
    }
    
    public long VendorId { get; set; }
    public string VendorName { get; set; }
    public string ReferenceNumber { get; set; }
    public BusinessObjectType Type { get; set; }
    
    /// <summary>
    /// Computed from Type and left out of JSON: it is false for VendorCredit and Return and true
    /// for any other type, so Return gives false.
    /// </summary>
    [JsonIgnore]
    public bool CanView => Type != BusinessObjectType.VendorCredit && Type != BusinessObjectType.Return;
    
    public DateTime? Date { get; set; }
    public DateTime? DueDate { get; set; }
    public int Aging { get; set; }
    public string Memo { get; set; }
    public decimal? Total { get; set; }
    public decimal? OpenBalance { get; set; }
    public string Status { get; set; }
    public DateTime? LastEmailDate { get; set; }
    public DateTime? EmailScheduleDate { get; set; }
    public bool IsFailedEmail { get; set; }
    public decimal? DepositDue { get; set; }
    public IList<NameDto> LinkedSlt { get; set; }
    public IList<NameDto> LinkedPurchaseOrders { get; set; }
}
