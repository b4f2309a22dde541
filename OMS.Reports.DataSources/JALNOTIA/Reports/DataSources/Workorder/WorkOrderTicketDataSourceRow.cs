/*
 * Describes one work order ticket for printing: item identity, barcodes, descriptions, lots,
 * quantities, unit of measure, linked orders, customers, dates, tags and label values. It derives
 * from BaseReportRow and implements IUnitOfMeasured. Members without HighlightedMember, such as
 * the ids, ReceiveQty, Status, Tags and SkipLog, still carry data but are not highlighted in the
 * DevExpress designer. The names in the sale order and customer lists are read into two joined
 * display strings.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Reports.DataSources.Workorder;

[HighlightedClass]
public class WorkOrderTicketDataSourceRow : BaseReportRow, IUnitOfMeasured
{
    public long? RequestId { get; set; }

    public long TicketId { get; set; }

    [HighlightedMember]
    public string TicketNumber { get; set; }

    [HighlightedMember]
    public string CaseNumber { get; set; }

    [HighlightedMember]
    public string Stage { get; set; }

    [HighlightedMember]
    public string Machine { get; set; }

    public long ItemId { get; set; }

    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemBarcode { get; set; }

    [HighlightedMember]
    public string ItemBarcodeForPrint { get; set; }

    [HighlightedMember]
    public string ItemUPC { get; set; }

    [HighlightedMember]
    public string Description { get; set; }
    
    [HighlightedMember]
    public string SecondaryDescription { get; set; }

    [HighlightedMember]
    public string OrderDescription { get; set; }

    [HighlightedMember]
    public string WorkOrderDescription { get; set; }

    [HighlightedMember]
    public bool ShowSecondaryDescription { get; set; }

    [HighlightedMember]
    public string Lots { get; set; }

    [HighlightedMember]
    public string WorkOrderNumber { get; set; }

    [HighlightedMember]
    public decimal? Qty { get; set; }
    
    public decimal ReceiveQty { get; set; }

    [HighlightedMember]
    public decimal? QtyUnitOfMeasure { get; set; }

    [HighlightedMember]
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public long? UnitOfMeasureId { get; set; }

    [HighlightedMember]
    public string UnitOfMeasureName { get; set; }

    [HighlightedMember]
    public string ShipOrderNumber { get; set; }

    /// <summary>
    /// Joins the names in SaleOrders with "; ". For orders named A and B it gives "A; B", and for a
    /// null or empty list it gives an empty string rather than null. The value is computed on each
    /// read, so it follows later changes to the list.
    /// </summary>
    [HighlightedMember]
    public string SaleOrderNumber
    {
        get
        {
            if (SaleOrders != null && SaleOrders.Count > 0)
            {
                return string.Join("; ", SaleOrders.Select(x => x.Name));
            }

            return string.Empty;
        }
    }

    [HighlightedMember]
    public string CustomerPoNumber { get; set; }

    [HighlightedMember]
    public string WorkOrderTicketBarcode { get; set; }

    /// <summary>
    /// Built the same way as SaleOrderNumber, from the Customers list.
    /// </summary>
    [HighlightedMember]
    public string CustomerName
    {
        get
        {
            if (Customers != null && Customers.Count > 0)
            {
                return string.Join("; ", Customers.Select(x => x.Name));
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// MfgDate is the only member marked SkipUtcConversion.
    /// </summary>
    [HighlightedMember]
    [SkipUtcConversion]
    public DateTime? MfgDate { get; set; }

    public WorkOrderTicketStatus Status { get; set; }

    [HighlightedMember]
    public string Case { get; set; }

    [HighlightedMember]
    public string ShippingAddress { get; set; }

    [HighlightedMember]
    public string SaleOrderFormattedAddresses { get; set; }

    /// <summary>
    /// SaleOrders and Customers are public fields, not properties. They start as empty lists, so
    /// the joined names above stay empty until items are added or the list is replaced.
    /// </summary>
    public IList<NameDto> SaleOrders = new List<NameDto>();

    public IList<long> SaleOrderItemIds { get; set; } = new List<long>();

    public IList<NameDto> Customers = new List<NameDto>();

    [HighlightedMember]
    public bool IsGeneralLabel { get; set; }

    [HighlightedMember]
    public string LabelsCount { get; set; }

    /// <summary>
    /// Tags and Descriptions have no initial value and stay null until assigned, unlike
    /// SaleOrderItemIds, which starts as an empty list.
    /// </summary>
    public IList<OrderTagDto> Tags { get; set; }

    public IList<OrderDescriptionDto> Descriptions { get; set; }

    public bool SkipLog { get; set; }

    [HighlightedMember]
    public string PalletNumber { get; set; }

    [HighlightedMember]
    public bool HideCompanyInfo { get; set; }

    [HighlightedMember]
    public string Note { get; set; }
}
