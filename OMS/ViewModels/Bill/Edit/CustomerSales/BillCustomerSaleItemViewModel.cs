/*
 * Wraps one customer-sale DTO as a list item keyed by its sale order. Id reads and writes
 * SaleOrderId, and assigning null stores 0. The parent list is held behind a WeakReferenceEx.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Bill.RelatedDocuments;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Bill.Edit.CustomerSales;

public class BillCustomerSaleItemViewModel : NotificationObject<BillInventorySourcedCustomerSaleDto>, IBaseListItemModel, IIdModel
{
    private WeakReferenceEx<BillCustomerSalesListViewModel> _parentViewModel;

    #region Properties

    public BillCustomerSalesListViewModel ParentViewModel
    {
        // Returns null until a parent has been assigned.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BillCustomerSalesListViewModel>(value);
    }

    public long? Id
    {
        get => Model.SaleOrderId;
        set => Model.SaleOrderId = value ?? 0;
    }

    public long SaleOrderId => Model.SaleOrderId;

    public string SaleOrderNumber => Model.SaleOrderNumber;

    public DateTime? SaleOrderDate => Model.SaleOrderDate;

    public string CustomerName => Model.CustomerName;

    #endregion
}
