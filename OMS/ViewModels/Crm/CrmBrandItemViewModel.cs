/*
 * Wraps one CrmBrandDto as a selectable row of the brand list, exposing its fields read-only and
 * reporting checkbox changes to the owning list. The list is held through a weak reference, and
 * each write of Selected calls the list's SelectionChanged so it can recompute its select-all flag
 * and the brands passed on to the customers panel.
 */
using MireDex.Client.Utils;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Crm;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Crm;

[OMS.Shared.Common.Attributes.RoleAccess(OMS.Shared.Common.Enums.UserRoles.CrmView)]
public class CrmBrandItemViewModel : EditViewModel<CrmBrandDto>, ISelectableListItem, IIdModel
{
  private WeakReferenceEx<CrmBrandsListViewModel> _parentViewModel;
  private bool _selected;


  public CrmBrandItemViewModel(
    IValidationManager validationManager,
    ViewParams viewParams,
    NavigationManager navigationManager,
    Messenger messenger
  ) : base(validationManager, viewParams, navigationManager, messenger)
  {
  }


  public CrmBrandsListViewModel ParentViewModel
  {
    get => _parentViewModel?.Target;
    set => _parentViewModel = new WeakReferenceEx<CrmBrandsListViewModel>(value);
  }

  /// <summary>
  /// The parent is notified on every write, after SetProperty has stored the value; with no parent
  /// set, only the property changes.
  /// </summary>
  public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.SelectionChanged(); } }


  public long? BrandId => Model.Id;

  public long? ImageId => Model.ImageId;

  public string Name => Model.Name;

  public long RequestsCount => Model.RequestsCount;

  public long RespCount => Model.RespCount;

  public long OrdersCount => Model.OrdersCount;

  #region Override properties

  /// <summary>
  /// Explicit interface implementation that forwards straight to the base Id, so IIdModel callers
  /// read and write the same value as the view model itself.
  /// </summary>
  long? IIdModel.Id
  {
    get => base.Id;
    set => base.Id = value;
  }

  #endregion
}
