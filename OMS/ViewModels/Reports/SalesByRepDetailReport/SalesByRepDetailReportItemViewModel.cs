/*
 * Wraps one sales-by-rep detail row for a list view. Its read-only properties pass values straight
 * through from the row's Model, and Id writes back into that Model. Selection is kept in a field
 * on the wrapper rather than on the Model, and changes to it raise notifications.
 */
using MireDex.Client.ViewModels;
using OMS.Client.Data.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.SalesByRepDetailReport;

public class SalesByRepDetailReportItemViewModel : NotificationObject<CustomerSalesRepItemDetailListItemDto>,
    IBaseListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// Held weakly, so a row does not keep its report view model alive. The getter returns null
    /// when no parent was set or the target is gone.
    /// </summary>
    private WeakReferenceEx<SalesByRepDetailReportViewModel> _parentViewModel;

    public SalesByRepDetailReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SalesByRepDetailReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        // The setter writes into Model.Id through SetProperty instead of using a backing field.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }
    
    public string SalesRepName => Model.SalesRepName;
    
    public IList<NameDto> AltSalesReps => Model.AltSalesReps;
    
    public string CustomerName => Model.CustomerName;

    public BusinessObjectType? OrderType => Model.TransactionType;

    public DateTime? OrderDate => Model.Date;
    
    public string OrderNumber => Model.Number;

    public string WarehouseName => Model.WarehouseName;

    public decimal? OrdersTotalAmount => Model.Amount;

    public decimal? OpenBalance => Model.OpenBalance;
    
    public string CustomerTypeName => Model.CustomerTypeName;
    
    public decimal? Qty => Model.Qty;

    public decimal? ReturnQty => Model.ReturnQty;

    public decimal? DiscountAmount => Model.DiscountAmount;

    public decimal? ExcludeItemSales => Model.ExcludedItemSales;

    public bool Selected => _selected;

    private bool _selected;

    /// <summary>
    /// Only this method changes the selection flag, and it raises a change notification for
    /// Selected each time.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected, false, true);
    }

    /// <summary>
    /// The interface gets a writable Selected that routes through SetSelection, while the public
    /// Selected stays read-only.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}
