/*
 * Wraps one vendor row of the QuickBooks sync report for a list, reading every shown field
 * straight from the model and keeping the selection flag outside it. A selection change made
 * through ISelectableItemViewModel updates the flag and then asks the parent list, held weakly, to
 * recompute its select-all state and command availability.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.QbReports.QbVendorReport;

public class QbVendorReportItemViewModel : NotificationObject<QbVendorListDto>, IBaseListItemModel, ISelectableItemViewModel
{
   /// <summary>
   /// Held as a weak reference so the row does not keep its parent list alive.
   /// </summary>
   private WeakReferenceEx<QbVendorReportListViewModel> _parentViewModel;

   public QbVendorReportListViewModel? ParentViewModel
   {
      get => _parentViewModel?.Target;
      set => _parentViewModel = new WeakReferenceEx<QbVendorReportListViewModel>(value);
   }

   public long? Id
   {
      get => Model.Id;
      set => SetProperty(() => Id, () => Model.Id, Model, value);
   }

   public string? DisplayName => Model.DisplayName;

   public EntitySyncStatus Status => Model.Status;

   public DateTime? LastSyncDate => Model.LastSyncDate;

   public DateTime? UpdateDate => Model.UpdateDate;

   public decimal? OpenBalance => Model.OpenBalance;

   public bool? NeedReSync => Model.NeedReSync;

   private bool _selected;
   public bool Selected => _selected;

   public void SetSelection(bool value)
   {
      // SetSelection alone does not notify the parent, so SelectAll and the re-sync command stay
      // stale until SelectionChanged runs; only the interface setter below calls it.
      _selected = value;
      RaisePropertyChanged(() => Selected, false, true);
   }

   bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
}
