/*
 * Wraps one merchant log report row for a list, exposing its Id, a selection flag and a command
 * that opens the row's request/response details in the parent view model. The parent is reached
 * through WeakReferenceEx, whose Target may be null, hence the null-conditional reads.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Reports.MerchantLogReport
{
 public class MerchantLogReportItemViewModel : NotificationObject<MerchantLogReportListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
 {
  private WeakReferenceEx<MerchantLogReportViewModel> _parentViewModel;
  private bool _selected;

  public MerchantLogReportViewModel ParentViewModel
  {
   get
   {
    return _parentViewModel?.Target;
   }
   set
   {
    _parentViewModel = new WeakReferenceEx<MerchantLogReportViewModel>(value);
   }
  }

  public DelegateCommand OpenRequestResponseDetailedCommand => GetCommand<DelegateCommand>(() =>OpenRequestResponseDetailedCommand, OpenRequestResponseDetailed);
  
  #region Properties

  public long? Id
  {
   get => Model.Id;
   set => SetProperty(() => Id, () => Model.Id, Model, value);
  }

  public bool Selected => _selected;

  #endregion

  #region Methods

  /// <summary>
  /// Changes only this row's flag; the interface setter below also calls the parent's
  /// SelectionChanged, so the parent can use this method without that callback.
  /// </summary>
  public void SetSelection(bool value)
  {
   _selected = value;
   RaisePropertyChanged(() => Selected, false, true);
  }

  bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

  #endregion

  #region Private Methods
  
  private void OpenRequestResponseDetailed()
  {
   // Passes this row's DTO to the request/response panel, then hides the sale order quick view
   // panel.
   ParentViewModel.RequestResponseDetailedPanel.Show(Model);
   ((DetailedPanelViewModel)ParentViewModel.SaleOrderQuickViewDetailedPanel).IsVisiblePanel = false;
  }
  
  #endregion
 }
}
