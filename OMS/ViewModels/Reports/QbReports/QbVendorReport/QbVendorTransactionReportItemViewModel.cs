/*
 * Wraps one QuickBooks vendor transaction row for a list, reading number, vendor, date, type, sync
 * status and amount straight from the model while keeping the selection flag outside it. A
 * selection change made through ISelectableItemViewModel updates the flag and then asks the parent
 * transaction list, held weakly, to refresh its selection-dependent state.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.QbReports.QbVendorReport;

public class QbVendorTransactionReportItemViewModel : NotificationObject<QbVendorTransactionReportListDto>, IBaseListItemModel, ISelectableItemViewModel
{
   /// <summary>
   /// Held as a weak reference so the row does not keep its parent list alive.
   /// </summary>
   private WeakReferenceEx<QbVendorTransactionReportListViewModel>? _parentViewModel;

   public QbVendorTransactionReportListViewModel? ParentViewModel
   {
      get => _parentViewModel?.Target;
      set => _parentViewModel = new WeakReferenceEx<QbVendorTransactionReportListViewModel>(value);
   }

   public long? Id
   {
      get => Model.Id;
      set => SetProperty(() => Id, () => Model.Id, Model, value);
   }

   public string? Number => Model.Number;

   public string? VendorName => Model.VendorName;

   public DateTime? Date => Model.Date;

   public BusinessObjectType Type => Model.Type;

   public EntitySyncStatus Status => Model.Status;

   public DateTime? LastSyncDate => Model.LastSyncDate;

   public DateTime? UpdateDate => Model.UpdateDate;

   public bool? NeedReSync => Model.NeedReSync;

   public decimal? Amount => Model.Amount;

   private bool _selected;
   public bool Selected => _selected;

   public void SetSelection(bool value)
   {
      // SetSelection alone does not notify the parent; only the interface setter below calls
      // SelectionChanged, so direct calls leave the parent's state stale.
      _selected = value;
      RaisePropertyChanged(() => Selected, false, true);
   }

   bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
}
