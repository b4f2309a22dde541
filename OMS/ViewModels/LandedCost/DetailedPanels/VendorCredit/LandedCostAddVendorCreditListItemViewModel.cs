/*
 * Represents one row of the vendor-credit picker list, showing fields of a
 * LandedCostVendorCreditOrderListItemDto and carrying the row's tick. The row reaches its list
 * through a weak reference. When the tick changes, it asks the panel that owns the list to
 * re-check its commands. It can also open the credit it shows through the transaction navigation
 * helper.
 */
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.VendorCredit.LandedCost;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Models;
using OMS.Utils.Constants;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Settings;
using System;

namespace OMS.ViewModels.LandedCost.DetailedPanels.VendorCredit
{
    public class LandedCostAddVendorCreditListItemViewModel :
        EditViewModel<LandedCostVendorCreditOrderListItemDto>, IBaseListItemModel
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        private bool _selected;
        /// <summary>
        /// Held weakly, so the row does not keep the list alive. The getter returns null once the
        /// list has been collected.
        /// </summary>
        private WeakReferenceEx<LandedCostAddVendorCreditListViewModel> _parentViewModel;

        public LandedCostAddVendorCreditListItemViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger, NavigationManager navigationManager, 
            ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        #region Commands

        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        #endregion

        #region Properties

        public LandedCostAddVendorCreditListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<LandedCostAddVendorCreditListViewModel>(value);
        }

        public long? Id => Model.Id;
        /// <summary>
        /// The interface's Id writes through to the model, while the public Id is read-only.
        /// </summary>
        long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

        public string Number => Model.Number;
        /// <summary>
        /// The row's vendor credit as a link, which the panel's "Open linked document" hands OpenLinkedDocumentCommand.
        /// </summary>
        public Models.Shared.Base.NameDto Document => new() { Id = Model.Id, Name = Model.Number, BusinessObjectType = Shared.Common.Enums.BusinessObjectType.VendorCredit };

        public decimal AvailableToAllocateLandedCostAmount => Model.AvailableToAllocateLandedCostAmount;

        public DateTime ReturnDate => Model.ReturnDate;

        public string VendorName => Model.VendorName;

        public VendorCreditStatus Status => Model.Status;

        /// <summary>
        /// A tick goes through SetSelection, so the change notice is raised, and tells the list's
        /// panel, whose Save needs a ticked row.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }

        #endregion

        #region Methods Implementation

        /// <summary>
        /// Does nothing unless it is given a model that has an Id. Otherwise it opens that document
        /// by its business object type and Id, passing null for the other two arguments.
        /// </summary>
        private void OpenLinkedDocument(INameModel model)
        {
            if (model == null || !model.Id.HasValue)
                return;

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id, null, null);
        }

        /// <summary>
        /// Sets the tick and raises its change notice, but unlike the Selected setter it does not
        /// tell the panel.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        #endregion
    }
}
