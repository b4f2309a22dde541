/*
 * Wraps one sale order row of the landed-cost pick list. It exposes the DTO's fields read-only,
 * keeps a tick state, and opens the row's sale order through the transaction navigation helper.
 * Ticking through the public Selected property also tells the owning panel to re-check its
 * commands. Ticking through ISelectableItemViewModel only raises the change notification.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.SaleOrder.LandedCost;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.LandedCost.DetailedPanels.SaleOrder
{
    public class LandedCostAddSaleOrderListItemViewModel : EditViewModel<LandedCostSaleOrderListItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private bool _selected;
        
        #region COMMANDS
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        #endregion

        #region LINKED VIEWMODELS

        /// <summary>
        /// Held weakly, so a row does not keep its list alive; ParentViewModel returns null once
        /// the list has been collected.
        /// </summary>
        private WeakReferenceEx<LandedCostAddSaleOrderListViewModel> _parentViewModel;

        public LandedCostAddSaleOrderListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<LandedCostAddSaleOrderListViewModel>(value);
        }

        #endregion
        
        #region PROPERTIES
        
        public long? Id => Model.Id;
        /// <summary>
        /// The interface's Id is writable and writes straight through to the model, while the
        /// public Id stays read-only.
        /// </summary>
        long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

        public string Number => Model.Number;
        /// <summary>
        /// The row's sale order as a link, which the panel's "Open linked document" hands OpenLinkedDocumentCommand.
        /// </summary>
        public Models.Shared.Base.NameDto Document => new() { Id = Model.Id, Name = Model.Number, BusinessObjectType = Shared.Common.Enums.BusinessObjectType.SaleOrder };
        
        public decimal AvailableToAllocateLandedCostAmount => Model.AvailableToAllocateLandedCostAmount;
        
        public System.DateTime SalesOrderDate => Model.SalesOrderDate;
        
        public string CustomerName => Model.CustomerName;

        public SaleOrderStatus Status => Model.Status;

        /// <summary>
        /// A tick goes through SetSelection, which raises the notification, and tells the list's
        /// panel, whose Save needs a ticked row.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }
        /// <summary>
        /// Skips the panel refresh that the public setter does, so a tick changed this way leaves
        /// the panel's Save state unrefreshed until something else raises it.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

        #endregion

        public LandedCostAddSaleOrderListItemViewModel(IValidationManager validationManager,
            ViewParams viewParams, Messenger messenger, NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // Links with no model or no Id cannot be opened and are ignored.
            if (model == null || model.Id is null) return;
            // The business object type comes from the passed model, so a Document link opens a
            // sale order.
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id, null, null);
        }
        
        public void SetSelection(bool value)
        {
            // Both Selected setters go through this method, so the field and its notification stay
            // in step.
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }
}
