/*
 * One row in the list of purchase order items that can be linked. It exposes its model's fields
 * read-only and an editable ApplyQty that is validated against the row's Qty. Selection is kept in
 * a field. The public Selected setter also asks the grandparent panel to refresh its commands,
 * while the interface setter and SetSelection only change the flag and raise its notification.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using OMS.ViewModels.ContainerLoadTracking.Edit.DetailedPanels;

namespace OMS.ViewModels.ContainerLoadTracking.Edit.DetailedPanels
{
    public class AvailableToLinkToContainerLoadPurchaseOrderItemViewModel : ValidationViewModel, IBaseListItemModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Weak reference to the owning list, so a row does not keep the list alive.
        /// </summary>
        private WeakReferenceEx<AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel> _parentViewModel;
        private bool _selected;
        private AvailableToLinkToContainerLoadPurchaseOrderItemModel _model;

        public AvailableToLinkToContainerLoadPurchaseOrderItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(validationManager, navigationManager, messenger, viewParams)
        {
        }

        public AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel>(value);
        }

        public AvailableToLinkToContainerLoadPurchaseOrderItemModel Model { get => _model; set => SetProperty(() => Model, ref _model, value); }

        /// <summary>
        /// These pass-through properties read Model directly and need it set first; the list
        /// assigns it right after creating each row.
        /// </summary>
        public long? Id => Model.Id;
        long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

        /// <summary>
        /// Selecting a row through this setter refreshes the panel's save command, which depends on
        /// the selection.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

        public SellingItemModel SelectedItem => Model.Item;

        public NameDto PurchaseOrder => Model.PurchaseOrder;

        public NameDto Vendor => Model.Vendor;

        public decimal? Qty => Model.Qty;

        /// <summary>
        /// Required runs first and then the range check from 1 to Qty. With Qty 10, an ApplyQty of
        /// 0 or 11 fails and 10 passes. The getter returns null when Model is null.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NumericRangeRule(Order = 1, MinValue = 1, MaxValueOppositeProperty = nameof(Qty), ErrorMessage = "Apply qty can not be less than 1 and greater than Qty")]
        public decimal? ApplyQty { get => Model?.ApplyQty; set => SetProperty(() => ApplyQty, () => Model.ApplyQty, Model, value); }

        public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;

        public string WarehouseName => Model.WarehouseName;

        public string ReferenceNumber => Model.ReferenceNumber;

        public IList<NameDto> Sources => Model.Sources;

        /// <summary>
        /// Changes the flag without notifying the parent panel.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, false);
        }
    }
}
