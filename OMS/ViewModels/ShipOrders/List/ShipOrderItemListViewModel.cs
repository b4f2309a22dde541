/*
 * Wraps one ShipOrderItemListDto as a read-only list row, passing its fields straight through and
 * bundling each linked order's id, number and type into a NameDto. OpenLinkedDocumentCommand hands
 * such a value to OpenLinkedDocument, which opens it through the transaction navigation helper.
 * Selection state lives in the row, and the public Selected setter also asks the parent's own
 * parent to re-check its commands. The parent list is held through a WeakReferenceEx.
 */
using System;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.ShipOrders.List
{
    /// <summary>
    /// List row for one ship order line; the document properties build a new NameDto on each read
    /// for the linked-document command.
    /// </summary>
    public class ShipOrderItemListViewModel :
        EditViewModel<ShipOrderItemListDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Only OpenLinkedDocument uses this helper, to open a linked ship, sale or transfer order.
        /// </summary>
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Stays null until ParentViewModel is first assigned, so the getter yields null for a row
        /// with no parent.
        /// </summary>
        private WeakReferenceEx<ShipOrderItemsListViewModel?>? _parentViewModel;
        private bool _selected;

        public ShipOrderItemListViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public DelegateCommand OpenLinkedDocumentCommand
        {
            get
            {
                // GetCommand is given an expression naming this property together with a handler
                // that takes an INameModel argument.
                return GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand,
                    OpenLinkedDocument);
            }
        }

        public ShipOrderItemsListViewModel? ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Assigning null still stores a new WeakReferenceEx wrapping null rather than clearing
            // the field.
            set => _parentViewModel = new WeakReferenceEx<ShipOrderItemsListViewModel?>(value);
        }


        public long? ItemId
        {
            get => Model.ItemId;
        }

        public string ItemName
        {
            get => Model.ItemName;
        }

        public string ItemDescription
        {
            get => Model.ItemDescription;
        }

        public decimal? LandedCostAmount
        {
            get => Model.LandedCostAmount;
        }

        /// <summary>
        /// Formats the landed cost behind a fixed dollar sign; a null amount goes to RoundHelper as
        /// is.
        /// </summary>
        public string LandedCostMessage
        {
            // The prefix and the dollar sign are fixed here, so any other currency or wording
            // needs a change in this getter.
            get => "Applied landed cost: $" + RoundHelper.FormatTotalString(LandedCostAmount);
        }

        public NameDto ShipOrder
        {
            get => new NameDto
            {
                Id = Model.ShipOrderId,
                Name = Model.ShipOrderNumber,
                BusinessObjectType = BusinessObjectType.ShipOrder
            };
        }

        public NameDto SaleOrder
        {
            get => new NameDto
            {
                Id = Model.SaleOrderId,
                Name = Model.SaleOrderNumber,
                BusinessObjectType = BusinessObjectType.SaleOrder
            };
        }

        public NameDto TransferOrder
        {
            get => new NameDto
            {
                Id = Model.TransferOrderId,
                Name = Model.TransferOrderNumber,
                BusinessObjectType = BusinessObjectType.TransferOrder
            };
        }

        public string Warehouse
        {
            get => Model.WarehouseName;
        }

        public string CustomerPO
        {
            get => Model.CustomerPO;
        }

        public string Customer
        {
            get => Model.CustomerName;
        }

        public DateTime OrderDate
        {
            get => Model.OrderDate;
        }

        public ShipOrderStatus Status
        {
            get => Model.ShipOrderStatus;
        }

        /// <summary>
        /// Through this public setter, each selection change makes the parent's own parent
        /// re-evaluate command availability; both parent links are null-checked, so a detached row
        /// only updates itself.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }
        /// <summary>
        /// Setting selection through the interface skips the command refresh, so code that selects
        /// many rows this way must refresh the commands itself.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

        /// <summary>
        /// Does nothing when the model or its Id is null; otherwise the document opens by its
        /// business object type.
        /// </summary>
        private void OpenLinkedDocument(INameModel? model)
        {
            if (model?.Id == null)
            {
                return;
            }

            // The null check above guarantees Id has a value, so reading Value cannot throw.
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id!.Value);
        }

        public void SetSelection(bool value)
        {
            // No equality check is made, so setting the same value still raises the Selected
            // notification.
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
        
        /// <summary>
        /// Explicit IIdModel.Id forwards to the base Id, so both the interface and the base class
        /// see the same value.
        /// </summary>
        long? IIdModel.Id
        {
            // Reading or writing through the interface goes straight to the base property.
            get => base.Id;
            set => base.Id = value;
        }
    }
}
