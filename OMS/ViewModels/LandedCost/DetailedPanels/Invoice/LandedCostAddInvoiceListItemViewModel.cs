/*
 * Represents one invoice row in the add-invoice list, wrapping a LandedCostInvoiceOrderListItemDto
 * held in Model. Its display properties read straight from Model and are not cached. Setting
 * Selected stores the flag, raises the change notification, and then asks the list's own parent to
 * re-evaluate its commands, so save availability follows the checkboxes. The parent list is held
 * through a weak reference. Opening the linked document hands the link's type and id to the
 * transaction navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Invoice.LandedCost;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using System;

namespace OMS.ViewModels.LandedCost.DetailedPanels.Invoice
{
    public class LandedCostAddInvoiceListItemViewModel : EditViewModel<LandedCostInvoiceOrderListItemDto>, IBaseListItemModel
    {
        #region Members
        
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private bool _selected;
        /// <summary>
        /// This is a weak reference, so a row does not keep its list alive; the getter returns null
        /// if the reference was never set or its target has been collected.
        /// </summary>
        private WeakReferenceEx<LandedCostAddInvoiceListViewModel> _parentViewModel;

        #endregion
        
        #region Constructors
        
        public LandedCostAddInvoiceListItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }
        
        #endregion
        
        #region Commands
        
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        
        #endregion
        
        #region Properties
        
        public LandedCostAddInvoiceListViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<LandedCostAddInvoiceListViewModel>(value); }
        public long? Id => Model.Id;
        /// <summary>
        /// The explicit IIdModel implementation also writes through to Model.Id, while the public
        /// Id stays read-only.
        /// </summary>
        long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }
        public string Number => Model.Number;
        /// <summary>
        /// The row's invoice as a link, which the panel's "Open linked document" hands OpenLinkedDocumentCommand.
        /// </summary>
        public NameDto Document => new() { Id = Model.Id, Name = Model.Number, BusinessObjectType = BusinessObjectType.Invoice };
        public decimal AvailableToAllocateLandedCostAmount => Model.AvailableToAllocateLandedCostAmount;
        public DateTime InvoiceDate => Model.InvoiceDate;
        public string CustomerName => Model.CustomerName;
        public InvoiceType Status => Model.Status;
        /// <summary>
        /// Calling SetSelection directly changes the flag and its notification but skips the
        /// parent's RaiseCanExecuteChanged; only this setter does both.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }
        
        #endregion
        
        #region Event handlers
        
        private void OpenLinkedDocument(INameModel model)
        {
            // A null link, or a link without an Id, is ignored rather than passed on to
            // navigation.
            if (model?.Id is null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Selection is changed through this method (Selected's setter calls it), so the change
        /// notification is raised here.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        #endregion
    }
}
