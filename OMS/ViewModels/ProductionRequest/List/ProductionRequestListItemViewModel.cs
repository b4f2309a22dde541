/*
 * Wraps one production-request row for display in the production requests list, passing the
 * model's fields through as read-only properties and adding a selection flag. The owning list sets
 * ParentViewModel and Model before it initializes each row. Setting Selected stores the flag and
 * then asks the list's own parent to re-check its commands, so row selection can enable or disable
 * actions above the list. OpenLinkedDocumentCommand hands a name model's type and id to the
 * transaction navigation helper.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Schedule.Production.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ProductionRequest;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.ProductionRequest.List;

public class ProductionRequestListItemViewModel : EditViewModel<ProductionRequestListDto>, IBaseListItemModel
{
    /// <summary>
    /// Kept in a WeakReferenceEx rather than a direct field; the getter yields null when there is
    /// no wrapper or no Target, so callers go through ?.
    /// </summary>
    private WeakReferenceEx<ProductionRequestsListViewModel> _parentViewModel;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private bool _selected;

    public ProductionRequestListItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    /// <summary>
    /// The command parameter is an INameModel, so any object carrying an Id and a
    /// BusinessObjectType can be passed, not only this row's Source.
    /// </summary>
    public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

    public ProductionRequestsListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ProductionRequestsListViewModel>(value);
    }

    public long? Id { get; set; }
    /// <summary>
    /// Builds a new NameDto on every read from the source id, name and type stored on the model.
    /// </summary>
    public NameDto Source => new() { Id = Model.SourceId, Name = Model.SourceName, BusinessObjectType = Model.SourceType};
    public long? ItemId => Model.ItemId;
    public string ItemName => Model.ItemName;
    public string ItemDescription => Model.ItemDescription;
    public decimal Qty => Model.Qty;
    public decimal ItemCost => Model.ItemCost;
    public decimal ItemAmount => Model.ItemAmount;
    public string CustomerPO => Model.CustomerPO;
    public string CustomerName => Model.CustomerName;
    public string WarehouseName => Model.WarehouseName;
    /// <summary>
    /// Casts the stored ProductionStatus straight to NewProductionStatus without checking that the
    /// value is defined in the enum.
    /// </summary>
    public NewProductionStatus Status => (NewProductionStatus)Model.ProductionStatus;
    public decimal? LandedCostAmount => Model.LandedCostAmount;
    /// <summary>
    /// The "$" before the brace is literal text, and how a null amount is shown is left to
    /// RoundHelper.FormatTotalString.
    /// </summary>
    public string LandedCostMessage => $"Applied landed cost: ${RoundHelper.FormatTotalString(LandedCostAmount)}";

    /// <summary>
    /// Goes through SetSelection and then notifies two levels up (the list's ParentViewModel);
    /// either link may be null, and then nothing is notified.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }

    private void OpenLinkedDocument(INameModel model)
    {
        // A null model or a model with no Id does nothing, so rows without a linked document stay
        // inert.
        if (model?.Id == null)
        {
            return;
        }
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value, null, null);
    }

    /// <summary>
    /// Unlike the Selected setter, this does not call RaiseCanExecuteChanged on the list's parent,
    /// so a caller that changes many rows this way must refresh commands itself.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
