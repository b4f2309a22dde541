/*
 * Voucher data: a numbered voucher with warehouse, amount, customer, dates and its transactions,
 * each a dated, typed amount linked to a payment and to sale orders.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Voucher;
using OMS.Shared.Common.Models;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Vouchers;

public class VoucherDto : NumberDto
{
    /// <summary>
    /// Hidden from JSON; the Warehouse object below carries the warehouse in output.
    /// </summary>
    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public WarehouseDto Warehouse { get; set; }

    public decimal? Amount { get; set; }
    public IList<VoucherTransactionDto> Transactions { get; set; }
    public DateTime CreateDate { get; set; }
    public long? CustomerId { get; set; }
    public DateTime? ExpirationDate { get; set; }
}

public class VoucherTransactionDto: BaseDto
{
    public DateTime Date { get; set; }
    public VoucherTransactionType Type { get; set; }
    public decimal? Amount { get; set; }
    
    public long? ReceivePaymentId { get; set; }
    
    /// <summary>
    /// Both sale order ids are hidden from JSON while their NameDto objects are serialized, so
    /// output shows names rather than raw ids.
    /// </summary>
    [JsonIgnore]
    public long? RefillSaleOrderId { get; set; }
    public NameDto RefillSaleOrder { get; set; }
    
    [JsonIgnore]
    public long? PaidSaleOrderId { get; set; }
    public NameDto PaidSaleOrder { get; set; }
    
    public decimal OriginalAmount { get; set; }
    public long VoucherId { get; set; }
    public string SoldAtWarehouseName { get; set; }
    public long? CustomerId { get; set; }
}
