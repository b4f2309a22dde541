/*
 * Wraps one item-group DTO for the by-item list of a bill's customer sales. The identity and total
 * fields are read-only pass-throughs to the model. Rows, IsExpanded, IsRowsLoading and
 * AreRowsEmpty are view state that BillCustomerSaleGroupListViewModel sets when it expands or
 * collapses the group.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Bill.RelatedDocuments;

namespace OMS.ViewModels.Bill.Edit.CustomerSales;

public class BillCustomerSaleGroupItemViewModel : NotificationObject<BillInventorySourcedCustomerSaleItemGroupDto>
{
    private bool _isExpanded;
    private bool _isRowsLoading;
    private bool _areRowsEmpty;
    /// <summary>
    /// Null while the group is collapsed; on expand it holds a row list created for this group
    /// alone, and on collapse that list is destroyed and the field is cleared.
    /// </summary>
    private BillCustomerSaleRowListViewModel _rows;

    #region Properties

    public long BillItemId => Model.BillItemId;

    public long ItemId => Model.ItemId;

    public string ItemName => Model.ItemName;

    public string ItemDescription => Model.ItemDescription;

    public long CustomerCount => Model.CustomerCount;

    public long SaleOrderCount => Model.SaleOrderCount;

    public decimal TotalQuantitySoldFromThisBill => Model.TotalQuantitySoldFromThisBill;

    public BillCustomerSaleRowListViewModel Rows { get => _rows; set => SetProperty(() => Rows, ref _rows, value); }

    public bool IsExpanded { get => _isExpanded; set => SetProperty(() => IsExpanded, ref _isExpanded, value); }

    public bool IsRowsLoading { get => _isRowsLoading; set => SetProperty(() => IsRowsLoading, ref _isRowsLoading, value); }

    public bool AreRowsEmpty { get => _areRowsEmpty; set => SetProperty(() => AreRowsEmpty, ref _areRowsEmpty, value); }

    #endregion
}
