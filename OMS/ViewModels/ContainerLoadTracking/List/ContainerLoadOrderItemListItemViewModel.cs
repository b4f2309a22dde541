/*
 * Wraps one container load order item row of a list. It exposes the row model's fields read-only,
 * opens the owning load order or a linked document through the transaction navigation helper, and
 * tracks a selection flag. The parent list sets itself as ParentViewModel after resolving the
 * item, and holds it only weakly. The public Selected setter also asks the list's own parent to
 * re-check its commands. The ISelectableItemViewModel setter only stores the flag and raises the
 * change notice.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.ContainerLoadTracking.List
{
    /// <summary>
    /// ViewModel элемента контейнера в каталоге
    /// </summary>
    public class ContainerLoadOrderItemListItemViewModel : EditViewModel<ContainerLoadOrderItemListItemModel>,
        IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private bool _selected;

        /// <summary>
        /// Held weakly, so the item does not keep the list alive. The getter yields null if the
        /// list was never set or has been collected, and callers use null-conditional access for
        /// that reason.
        /// </summary>
        private WeakReferenceEx<ContainerLoadOrderOrderItemListViewModel> _parentViewModel;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        public ContainerLoadOrderItemListItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams,
            navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public DelegateCommand OpenCltOrderCommand =>
            GetCommand(() => OpenCltOrderCommand, OpenCltOrder);

        public DelegateCommand OpenLinkedDocumentCommand =>
            GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        public long ContainerLoadOrderId => Model.ContainerLoadOrderId;

        public string ContainerLoadOrderNumber => Model.ContainerLoadOrderNumber;

        public string ContainerNumber => Model.ContainerNumber;

        public string ItemName => Model.ItemName;

        public decimal? LandedCostAmount => Model.LandedCostAmount;

        /// <summary>
        /// Built on every read from LandedCostAmount. No change notice is raised for it when the
        /// model changes.
        /// </summary>
        public string LandedCostMessage => "Applied landed cost: $" + RoundHelper.FormatTotalString(LandedCostAmount);

        public System.Collections.Generic.IList<Models.Shared.Base.NameDto> Vendors => Model.Vendors;

        public System.Collections.Generic.IList<Models.Shared.Base.NameDto> PurchaseOrders => Model.PurchaseOrders;

        public System.Collections.Generic.IList<Models.Shared.Base.NameDto> Bills => Model.Bills;

        public ContainerLoadOrderStatus Status => Model.Status;

        /// <summary>
        /// After storing the flag, this refreshes command state on the list's parent view model,
        /// since its commands can depend on which rows are selected. The refresh is skipped when
        /// either link is null.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }
        /// <summary>
        /// Code that reaches the item through the interface sets the flag without the parent
        /// refresh that the public setter performs.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

        public ContainerLoadOrderOrderItemListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ContainerLoadOrderOrderItemListViewModel>(value);
        }

        /// <summary>
        /// Maps the interface's Id onto the base view model's Id, so both names read and write one
        /// value.
        /// </summary>
        long? IIdModel.Id
        {
            get => base.Id;
            set => base.Id = value;
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // A missing model, or one with no Id, is ignored and nothing is opened.
            if (model?.Id == null)
                return;
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value);
        }
        
        /// <summary>
        /// Открыть CLT
        /// </summary>
        private void OpenCltOrder()
        {
            // Opens the load order that owns this row by ContainerLoadOrderId, not by the row's
            // own Id.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ContainerLoadOrder, ContainerLoadOrderId);
        }

        /// <summary>
        /// Selection is set only through this method (Selected's setter too), which raises the
        /// change notice for Selected.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }
}
