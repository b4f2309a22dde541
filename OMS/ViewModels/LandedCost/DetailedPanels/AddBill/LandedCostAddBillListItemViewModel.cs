/*
 * Wraps one bill row for the add-bill list. Its read-only properties pass the model's fields
 * through, Selected holds the user's tick, and OpenLinkedDocumentCommand opens a document via the
 * transaction navigation helper. The parent list is kept in a WeakReferenceEx and read back
 * through its Target.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.LandedCost;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;

namespace OMS.ViewModels.LandedCost.DetailedPanels.AddBill;

public class LandedCostAddBillListItemViewModel : EditViewModel<LandedCostBillOrderListItemDto>, IBaseListItemModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    /// <summary>
    /// Written only through SetSelection.
    /// </summary>
    private bool _selected;

    private WeakReferenceEx<LandedCostAddBillListViewModel> _parentViewModel;

    public LandedCostAddBillListItemViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger,
        NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams,
        navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

    public LandedCostAddBillListViewModel ParentViewModel
    {
        // Returns null until a parent has been assigned.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<LandedCostAddBillListViewModel>(value);
    }

    public long? Id => Model.Id;
    /// <summary>
    /// Through the interface, Id can be set and writes into the model, while the public Id is
    /// read-only.
    /// </summary>
    long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

    public string Number => Model.Number;
    /// <summary>
    /// The row's bill as a link, which the panel's "Open linked document" hands OpenLinkedDocumentCommand.
    /// </summary>
    public Models.Shared.Base.NameDto Document => new() { Id = Model.Id, Name = Model.Number, BusinessObjectType = Shared.Common.Enums.BusinessObjectType.Bill };

    public decimal AvailableToAllocateLandedCostAmount => Model.AvailableToAllocateLandedCostAmount;

    public DateTime BillDate => Model.BillDate;

    public string VendorName => Model.VendorName;

    public BillType Type => Model.Type;

    public string Memo => Model.Memo;

    /// <summary>
    /// A tick goes through SetSelection, which raises the change notification, and tells the
    /// list's panel, whose Save needs a ticked row.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }

    private void OpenLinkedDocument(INameModel model)
    {
        // A missing model or Id opens nothing.
        if (model?.Id == null)
            return;

        // The business object type comes from the model, so the same handler can open any kind of
        // linked document, not only bills.
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

    /// <summary>
    /// Sets the tick and notifies bindings, but unlike the Selected setter it does not make the
    /// panel re-check its commands.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
