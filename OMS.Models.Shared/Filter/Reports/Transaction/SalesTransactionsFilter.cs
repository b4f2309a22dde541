/*
 * Carries the settings for the sales transaction reports. These are ids, item, order, customer,
 * rep and payment choices, sync and modified-cost switches, cash register and channel options, a
 * status and a paging switch. SetParams copies another filter's values through a Newtonsoft JSON
 * round trip but keeps this filter's status, paging switch and visible columns. ApplyStatus sets
 * the status alone.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CashRegister.Report;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter.Reports.Transaction;

public class SalesTransactionsFilter : BaseReportFilter
{
    /// <summary>
    /// Each pair joins a document id with its business object type.
    /// </summary>
    public IList<KeyValuePair<long, BusinessObjectType>> IdPairs { get; set; }
    public long? ItemId { get; set; }
    public string OrderNumber { get; set; }
    public long? CustomerId { get; set; }
    public IList<long> SalesRepIds { get; set; }
    public IList<long> AltSalesRepIds { get; set; } 
    public SalesReportPaymentType? PaymentType { get; set; }
    public long? UserId { get; set; }
    public string PaymentNumber { get; set; }

    public bool IncludeDraft { get; set; }
    public bool GroupByDateAndStore { get; set; }

    /// <summary>
    /// Separate switches for synced and not synced transactions.
    /// </summary>
    public bool SyncedTransactions { get; set; }
    public bool NotSyncedTransactions { get; set; }

    public bool ShowModifiedCOGS { get; set; }
    public bool ShowModifiedAdjustments { get; set; }
    public bool ShowModifiedLandedCost { get; set; }
    public IList<string> VisibleColumns { get; set; }
    public IList<long> CustomerTypeIds { get; set; }
    
    public long? CashRegisterId { get; set; }
    public bool GroupByRegister { get; set; }
    public CloseCashRegisterStatus CashRegisterTab { get; set; }
    public bool ShowOnlyDiscrepancy { get; set; }
    public string CashRegisterBatchNumber { get; set; }
    public bool ForceCheckRegister { get; set; }
    public bool IgnoreDates { get; set; }
    public bool ShowOnlyReturns { get; set; }
    
    public bool CalculateDailyStoreReport { get; set; }
    public bool CalculateSalesByStoreReport { get; set; }
    public bool ShowOnlyPosOrders { get; set; }
    public bool ShowOnlyEcommerceOrders { get; set; }
    
    public bool GroupByDateAndChannel { get; set; }
    public IList<long> ChanelIds { get; set; }

    /// <summary>
    /// Which transactions by status the report covers; null leaves it to the server.
    /// </summary>
    public TransactionStatusType? TransactionStatus { get; set; }

    /// <summary>
    /// Whether Skip and Take page the rows; false asks for every row.
    /// </summary>
    public bool SkipTake { get; set; } = true;

    /// <summary>
    /// The columns the report shows: the same list as VisibleColumns.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public IList<string> ColumnsView
    {
        get => VisibleColumns;
        set => VisibleColumns = value;
    }

    /// <summary>
    /// Same as setting TransactionStatus directly; SetParams keeps a status set this way.
    /// </summary>
    public void ApplyStatus(TransactionStatusType status)
    {
        TransactionStatus = status;
    }

    /// <summary>
    /// Takes the other filter's search values, keeping this filter's status, paging switch and
    /// columns.
    /// </summary>
    public void SetParams(SalesTransactionsFilter other)
    {
        // Saved first because PopulateObject below overwrites every property the JSON carries,
        // these three included.
        var status = TransactionStatus;
        var skipTake = SkipTake;
        var columns = VisibleColumns;

        // Serializes other by its runtime type and writes the values into this object. Replace
        // gives each list and object property a new instance, so lists are not added onto this
        // filter's old ones and are not shared with other. JsonIgnore members such as ColumnsView
        // are not carried over.
        Newtonsoft.Json.JsonConvert.PopulateObject(
            Newtonsoft.Json.JsonConvert.SerializeObject(other),
            this,
            new Newtonsoft.Json.JsonSerializerSettings { ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace });

        // Restoring after the copy lets a status set by ApplyStatus, a false SkipTake or a chosen
        // column list survive taking parameters from another filter.
        TransactionStatus = status;
        SkipTake = skipTake;
        VisibleColumns = columns;
    }
}
