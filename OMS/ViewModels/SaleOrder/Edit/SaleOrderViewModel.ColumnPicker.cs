/*
 * Builds the list of selectable columns for the sale order edit items grid and passes it to the
 * column selector. Each column is resolved from the dependency container, mapped with a key, a
 * true flag, a visibility predicate and, for most columns, a display-name function, then appended
 * in the order the columns are listed. The predicates and name functions are passed as delegates,
 * so they read the form builder settings, SplitShipping, order status and user roles when they are
 * invoked, not when the list is built. Most predicates share one rule: the setting's DisplayOnUi
 * must be true, and when split shipping is on, HideOnSpecificCase must not also be true.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
    ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IDiscountableOrderModel, IDiscountableOrder, IDiscountable,
    ICanAttachFileViewModel, ISaleOrderViewModel, IBaseViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel,
    ISyncEntityViewModel, IIdModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel,
    IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
{
    /// <summary>
    /// Builds every column entry and returns whatever ColumnSelector.Init reports for the
    /// "SaleOrderEditItems" key.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var viewModels = new List<ColumnSelectorItemViewModel>();

        // One local variable is reused for every column, so each Map must be followed by its Add
        // before the variable is reassigned to the next resolved item.
        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Shared visibility pattern, traced: DisplayOnUi true and SplitShipping false gives true;
        // SplitShipping true with HideOnSpecificCase null gives null != true, which is true;
        // HideOnSpecificCase true gives false. If SaleOrder or LineNumber is null, DisplayOnUi ==
        // true is false and the column is hidden.
        viewModel.Map("Line #", true, () =>
        {
            if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.LineNumber?.DisplayOnUi == true)
            {
                return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.LineNumber?.HideOnSpecificCase != true : true;
            }

            return false;
        });
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Area delegates both visibility and its label to class members, ShowAreaColumn and
        // AreaDictionaryName, instead of reading form builder settings inline.
        viewModel.Map("Area", true, ShowAreaColumn, () => AreaDictionaryName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Item Quick View", true, () =>
        {
            // Item Quick View ignores the form builder settings and split shipping entirely; only
            // a current user holding the QC role sees it.
            return _securityManager.CurrentUser.Roles.Contains(UserRoles.QC);
        });
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The name function reads DisplayName through the same null-conditional chain as the
        // predicate, so missing settings yield a null name rather than an exception.
        viewModel.Map("MP #", true, () =>
        {
            if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.ManufacturePartNumber?.DisplayOnUi == true)
            {
                return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.ManufacturePartNumber?.HideOnSpecificCase != true : true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.ManufacturePartNumber?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Description", true, () =>
        {
            if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Description?.DisplayOnUi == true)
            {
                return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Description?.HideOnSpecificCase != true : true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Description?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Brand and Category take visibility from class members but take their labels from the
        // SaleOrder form builder settings.
        viewModel.Map("Brand", true, ShowBrandColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Brand?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Category", true, ShowCategoryColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Category?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Original Qty has extra gates before the shared split-shipping check: the order must not
        // be new, and SalesOrderStatus must have a value for which IsNotProcessed is false. For
        // example, a new order, or an existing one with no status, hides the column even when
        // DisplayOnUi is true.
        viewModel.Map("Original Qty", true, () =>
        {
            if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.OriginalQty?.DisplayOnUi == true && !IsNewSaleOrder)
            {
                if (SalesOrderStatus.HasValue && !SalesOrderStatus.IsNotProcessed())
                {
                    return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.OriginalQty?.HideOnSpecificCase != true : true;
                }
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.OriginalQty?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // UOM is mapped without a display-name function, unlike most columns here.
        viewModel.Map("UOM", true, ShowUomColumn);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The quantity and packaging columns from Pieces Qty through Num. of Pallets take their
        // labels from the Item settings, not from the SaleOrder settings used elsewhere in this
        // method.
        viewModel.Map("Pieces Qty", true, ShowPiecesQtyColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesQty?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Unit Per Case", true, ShowUnitPerCaseColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Num. of Cases", true, ShowNumOfCasesColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Case Per Pallet", true, ShowCasePerPalletColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Num. of Pallets", true, ShowNumOfPalletsColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Invoiced passes the GetInvoicedColumnName method group as its name function, so the
        // label is computed by that member each time it is requested.
        viewModel.Map("Invoiced", true, ShowInvoicedColumn, GetInvoicedColumnName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Rate Per Piece", true, ShowRatePerPieceColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.RatePerPiece?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Rate and Discount use the shared DisplayOnUi plus HideOnSpecificCase rule against their
        // own SaleOrder settings.
        viewModel.Map("Rate", true, () =>
        {
            if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Rate?.DisplayOnUi == true)
            {
                return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Rate?.HideOnSpecificCase != true : true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Rate?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Discount", true, () =>
        {
            if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Discount?.DisplayOnUi == true)
            {
                return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Discount?.HideOnSpecificCase != true : true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Discount?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Tax", true, () =>
        {
            // Tax is gated by ShowTax instead of a DisplayOnUi setting, but still consults
            // SaleOrder.Tax.HideOnSpecificCase under split shipping. With ShowTax true,
            // SplitShipping true and Tax settings null, the comparison null != true gives true and
            // the column shows.
            if (ShowTax)
            {
                return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Tax?.HideOnSpecificCase != true : true;
            }

            return false;
        });
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Tax Amount relies on ShowTaxAmountColumn for visibility, independent of the Tax
        // predicate above.
        viewModel.Map("Tax Amount", true, ShowTaxAmountColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.TaxAmount?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Remaining to Ship is the reverse of the shared rule: it appears only when split shipping
        // is on, and HideOnSpecificCase is not consulted at all.
        viewModel.Map("Remaining to Ship", true, () =>
        {
            if (SplitShipping)
            {
                return _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.RemainingToShip?.DisplayOnUi == true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.RemainingToShip?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Split Ship QTY follows the same split-shipping-only rule as Remaining to Ship, with
        // DisplayOnUi as the sole setting checked.
        viewModel.Map("Split Ship QTY", true, () =>
        {
            if (SplitShipping)
            {
                return _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.SplitShipQTY?.DisplayOnUi == true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.SplitShipQTY?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Split Ship QTY by Case", true, () =>
        {
            // Split Ship QTY by Case needs split shipping and DisplayOnUi, and is still hidden
            // when HideOnSpecificCase is true. So the hide flag applies under split shipping here,
            // the same case in which the shared rule applies it.
            if (SplitShipping && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.SplitShipQTYByCase?.DisplayOnUi == true)
            {
                return _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.SplitShipQTYByCase?.HideOnSpecificCase != true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.SplitShipQTYByCase?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Schedule to Ship uses the same split-shipping-only rule as Remaining to Ship, again
        // without HideOnSpecificCase.
        viewModel.Map("Schedule to Ship", true, () =>
        {
            if (SplitShipping)
            {
                return _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.ScheduleToShip?.DisplayOnUi == true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.ScheduleToShip?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Shipped and Document are mapped without name functions, with visibility owned entirely
        // by their Show members.
        viewModel.Map("Shipped", true, ShowShippedColumn);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Avail, Status, Lot # and Purchase Date return to the shared rule, each reading its own
        // SaleOrder setting for both visibility and label.
        viewModel.Map("Avail", true, () =>
        {
            if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Avail?.DisplayOnUi == true)
            {
                return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Avail?.HideOnSpecificCase != true : true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Avail?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Status", true, () =>
        {
            if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Status?.DisplayOnUi == true)
            {
                return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Status?.HideOnSpecificCase != true : true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Status?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Lot #", true, () =>
        {
            if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.LotNumber?.DisplayOnUi == true)
            {
                return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.LotNumber?.HideOnSpecificCase != true : true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.LotNumber?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Purchase Date", true, () =>
        {
            if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.PurchaseDate?.DisplayOnUi == true)
            {
                return SplitShipping ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.PurchaseDate?.HideOnSpecificCase != true : true;
            }

            return false;
        }, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.PurchaseDate?.DisplayName);
        viewModels.Add(viewModel);
        
        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Channel follows the Brand pattern: a member predicate with a label from the SaleOrder
        // settings.
        viewModel.Map("Channel", true, ShowChannelColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Channel?.DisplayName);
        viewModels.Add(viewModel);

        viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        viewModel.Map("Document", true, ShowDocumentColumn);
        viewModels.Add(viewModel);
        
        // The list order set above is the order in which entries reach the selector. The bool from
        // Init is awaited and returned unchanged as this override's result.
        return await ColumnSelector.Init(viewModels, "SaleOrderEditItems", true);
    }
}
