/*
 * Wraps one DailySalesSummaryListItemDto row for the daily sales summary list and exposes its Id,
 * Date and Amount (shown as TotalSales) to the view. It also keeps a per-row selection flag and
 * holds a reference to the owning report view model.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using MireDex.Client.ViewModels;
using FluentValidation;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Reports.DailySalesSummaryReport;

public class DailySalesSummaryReportItemViewModel : NotificationObject<DailySalesSummaryListItemDto>, IBaseListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// The getter uses a null-conditional, so ParentViewModel reads as null until a parent has been
    /// assigned.
    /// </summary>
    private WeakReferenceEx<DailySalesSummaryReportViewModel> _parentViewModel;
    public DailySalesSummaryReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<DailySalesSummaryReportViewModel>(value);
    }
    
    #region props

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }
    
    public DateTime? Date => Model.Date;
    
    public decimal? TotalSales => Model.Amount;

    private bool _selected;
    /// <summary>
    /// Publicly read-only, so every change goes through SetSelection, which also raises the change
    /// notification.
    /// </summary>
    public bool Selected => _selected;

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Routes the interface setter through SetSelection, so selecting through
    /// ISelectableItemViewModel notifies the view like a direct call.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    #endregion
}
