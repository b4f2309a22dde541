/*
 * Wraps one inventory valuation detail row for a report grid, and most properties simply read
 * through to the underlying DTO. A row can be an ordinary line, a header or a total footer. Header
 * and footer rows keep their Id and cannot be selected. The parent report view model is held
 * through a weak reference, so a row does not keep it alive. Selection changes go through
 * SetSelection, which raises change notification, and the interface setter routes there too.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Enums;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports.InventoryValuationDetailReport;

public class InventoryValuationDetailReportItemViewModel : NotificationObject<InventoryValuationDetailListItemDto>,
    IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    /// <summary>
    /// ParentViewModel returns null if this was never set or once the parent has been collected.
    /// </summary>
    private WeakReferenceEx<InventoryValuationDetailReportViewModel> _parentViewModel;
    private bool _selected;

    public InventoryValuationDetailReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<InventoryValuationDetailReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set
        {
            // Assignments to header and total footer rows are dropped silently, so their Id never
            // changes.
            if (!IsHeader && !IsTotalFooter)
            {
                SetProperty(() => Id, () => Model.Id, Model, value);
            }
        }
    }

    public string ItemName => Model.Name;

    public string ItemDescription => Model.Description;

    public BusinessObjectType? OrderType => Model.OrderType;

    public NameDto Order => Model.Order;
    public NameDto Bill => Model.Bill;
    public string BillReference => Model.BillReference;

    public DateTime? OrderDate => Model.Date;

    public string Name => Model.Name;
    public decimal? Qty => Model.Qty;
    /// <summary>
    /// This is the row's running quantity, which is a separate field from its own Qty.
    /// </summary>
    public decimal? OnHandQty => Model.RunningQty;
    public string Uom => Model.Uom;
    public decimal? Cost => Model.Cost;
    public decimal? UnitCost => Model.UnitCost;
    public decimal AvgCOGS => Model.AvgCOGS;
    public decimal? AssetValue => Model.AssetValue;
    public string UsedByName => Model.UsedByName;
    public string InvoiceNumber => Model.InvoiceNumber;
    public string InvSourceDocument => Model.InvSourceDocument;
    public bool IsTotalFooter => Model.IsTotalFooter;
    public bool IsHeader => Model.IsHeader;
    public decimal? TransactionAmount => Model.TransactionAmount;

    public decimal? LandedCostPerUnit => Model.LandedCostPerUnit;
    public decimal? LandedCostTotal => Model.LandedCostTotal;
    public decimal? TransactionAmountWithLanded => Model.TransactionAmountWithLanded;

    /// <summary>
    /// The QuickBooks tie-out status for this row as a friendly string for the
    /// grid: "In QB" / "Not in QB" / "".
    /// </summary>
    public string QbStatus
    {
        get
        {
            // Header rows, footer rows and rows with no InQb value all show blank, so only detail
            // rows with a known flag get text.
            if (Model.IsHeader || Model.IsTotalFooter || !Model.InQb.HasValue)
            {
                return string.Empty;
            }

            return Model.InQb.Value ? "In QB" : "Not in QB";
        }
    }

    /// <summary>
    /// The categorical reason this row is out of the tie-out, or blank when it ties.
    /// </summary>
    public string ReasonNotInQb
    {
        get
        {
            if (!Model.ReasonNotInQb.HasValue)
            {
                return string.Empty;
            }

            // The stored number is cast to InventoryReconciliationBucket and shown as that
            // member's description text; unlike QbStatus, there is no header or footer check here.
            return ((InventoryReconciliationBucket)Model.ReasonNotInQb.Value).GetEnumDescription();
        }
    }

    public string QbMatch => Model.QbMatch;

    /// <summary>
    /// There is no setter here; writes come through SetSelection or the explicit interface setter
    /// below.
    /// </summary>
    public bool Selected
    {
        get => _selected;
    }

    public void SetSelection(bool value)
    {
        // Header and footer rows ignore the call entirely, so no change event is raised for them.
        if (IsHeader || IsTotalFooter)
            return;
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Code that holds the interface can set selection while the public property stays read-only,
    /// and both paths share the same header and footer guard.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}
