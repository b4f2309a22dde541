/*
 * Holds an order header for a return: its number, warehouse, anonymous-customer flag, payment
 * types, date, discount rate, and the lines as SaleOrderItemReturnModel.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.Return;


public class SaleOrderReturnModel : BaseDto
{
    public string SONumber { get; set; }
    /// <summary>
    /// Newtonsoft.Json neither writes nor reads this id. The Warehouse object below is what goes
    /// into the JSON.
    /// </summary>
    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public WarehouseDto Warehouse { get; set; }
    public bool IsAnonymousCustomer { get; set; }
    public IList<PaymentType> PaymentTypes { get; set; }
    public DateTime? SalesOrderDate { get; set; }
    public IList<SaleOrderItemReturnModel> Items { get; set; }
    public decimal? DiscountRate { get; set; }
}
