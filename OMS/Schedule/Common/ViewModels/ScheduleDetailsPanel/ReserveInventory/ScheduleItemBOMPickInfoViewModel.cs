/*
 * Wraps a BOM pick-info record so it can be shown and edited as one row of a selectable list. Each
 * settable property reads from and writes into the wrapped Model through SetProperty, which also
 * raises change notification. Setting Selected stores the flag and then asks the parent list to
 * react; SetSelection alone changes the flag without calling back. The linked-document command
 * hands a customer or order reference to the navigation helper, which opens that transaction.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Schedule.Common;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;

namespace OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ReserveInventory
{
    public class ScheduleItemBOMPickInfoViewModel : NotificationObject, IBaseSelectableListItemModel
    {
        readonly ITransactionNavigationHelper _transactionNavigationHelper;

        /// <summary>
        /// Held weakly, so this row does not keep its parent list alive; ParentViewModel reads null
        /// once the parent is gone.
        /// </summary>
        WeakReferenceEx<ISelectableListViewModel> _parentViewModel;

        bool _selected;

        public ScheduleItemBOMPickInfoViewModel(ScheduleItemBOMPickInfoDto model,
            ISelectableListViewModel parentViewModel,
            ITransactionNavigationHelper transactionNavigationHelper)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            ParentViewModel = parentViewModel;
            Model = model;
        }

        /// <summary>
        /// The command's parameter is the clicked customer or order entry, passed to
        /// OpenLinkedDocument.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        public ScheduleItemBOMPickInfoDto Model { get; }

        public ISelectableListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ISelectableListViewModel>(value);
        }

        //Selectable View Model
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

        public string ItemName
        {
            get => Model.ItemName;
            set => SetProperty(() => ItemName, () => Model.ItemName, Model, value);
        }

        public string ItemDescription
        {
            get => Model.ItemDescription;
            set => SetProperty(() => ItemDescription, () => Model.ItemDescription, Model, value);
        }

        public decimal Qty
        {
            get => Model.Qty;
            set => SetProperty(() => Qty, () => Model.Qty, Model, value);
        }

        /// <summary>
        /// Counts allocated stock as available: InStock 5 with AllocatedQty 3 shows 8. Computed on
        /// read, so no change notification is raised when the Model amounts change.
        /// </summary>
        public decimal InStock => Model.InStock + Model.AllocatedQty;

        public InventoryAvailabilityType InventoryAvailability
        {
            get => Model.InventoryAvailability;
            set => SetProperty(() => InventoryAvailability, () => Model.InventoryAvailability, Model, value);
        }

        public IList<NameDto> Customers
        {
            get => Model.Customers;
            set => SetProperty(() => Customers, () => Model.Customers, Model, value);
        }

        public IList<NameDto> Orders
        {
            get => Model.Orders;
            set => SetProperty(() => Orders, () => Model.Orders, Model, value);
        }

        public IList<NameDescriptionDto> Categories => Model.Categories;

        public PickedStatus PickedStatus
        {
            get => Model.PickedStatus;
            set => SetProperty(() => PickedStatus, () => Model.PickedStatus, Model, value);
        }

        /// <summary>
        /// Kept on the view model itself and not copied to or from Model.
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// Does not call the parent's SelectionChanged, so the parent can use it to update rows
        /// without being called back.
        /// </summary>
        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;
            RaisePropertyChanged(() => Selected);
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // References without an Id have no transaction to open, so nothing happens.
            if (model == null || !model.Id.HasValue)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }
    }
}
