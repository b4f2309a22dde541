/*
 * Wraps one work order row for a list, exposing its DTO fields read-only and tracking whether the
 * row is selected. The public Selected setter walks up two levels, to the list and then the list's
 * own parent, and asks that parent to re-evaluate its commands.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Models;
using System.Collections.Generic;
using System.Linq;
using BaseDto = OMS.Models.Shared.Base.BaseDto;
using NameDto = OMS.Models.Shared.Base.NameDto;
using NumberDto = OMS.Models.Shared.Base.NumberDto;

namespace OMS.ViewModels.WorkOrder.List;

public class WorkOrderListItemViewModel : EditViewModel<WorkOrderListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    #region Private fields

    private bool _selected;
    /// <summary>
    /// ParentViewModel yields null when no parent was ever set.
    /// </summary>
    private WeakReferenceEx<WorkOrderListViewModel> _parentViewModel;

    #endregion

    public WorkOrderListItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        Messenger messenger, NavigationManager navigationManager) : base(validationManager, viewParams,
        navigationManager, messenger)
    {
    }

    #region Properties

    public WorkOrderListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<WorkOrderListViewModel>(value);
    }

    public long? Id => Model.Id;
    /// <summary>
    /// Through the interface the Id can be written into the model, while the public Id stays
    /// read-only.
    /// </summary>
    long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }
    /// <summary>
    /// Setting selection through the interface skips the parent command re-check that the public
    /// setter performs.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

    /// <summary>
    /// Null when the model is not a NumberDto.
    /// </summary>
    public string Number => (Model as NumberDto)?.Number;

    public IList<NameDto> SourceOrders => Model.SourceOrders;
    public string RequestNumber => Model.RequestNumber;

    public bool LinkedToSaleOrders
    {
        get
        {
            // True when any source order is a sale order; a null SourceOrders list gives false.
            if (Model.SourceOrders != null)
                return Model.SourceOrders.Count(x => x.BusinessObjectType == BusinessObjectType.SaleOrder) > 0;
            return false;
        }
    }

    public string ItemName => Model.ItemName;
    public string ItemDescription => Model.ItemDescription;
    public decimal OrderedQty => Model.OrderedQty;
    public decimal ReceivedQty => Model.ReceivedQty;
    public WorkOrderStatus Status => Model.Status;
    public NameDto Template => Model.Template;
    #endregion

    #region Methods

    /// <summary>
    /// Selection changes only go through this method (Selected's setter too), which raises the
    /// change notification.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    #endregion
}
