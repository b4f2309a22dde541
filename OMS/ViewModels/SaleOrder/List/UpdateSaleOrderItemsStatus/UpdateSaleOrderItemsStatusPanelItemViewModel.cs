/*
 * Represents one sale order item row in the bulk status panel. It exposes read-only values from
 * the Model DTO, a Selected flag, an optional target status in SelectedStatus, and flags for the
 * row's position within its group. The parent panel is held weakly and is notified when
 * SetSelection changes the flag. OpenOrderCommand opens the row's sale order through the injected
 * transaction navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.List.UpdateSaleOrderItemsStatus
{
    public class UpdateSaleOrderItemsStatusPanelItemViewModel : ValidationViewModel, IBaseListGroupItemModel, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        #region Private members

        /// <summary>
        /// Target may be null, so calls through ParentViewModel use the null-conditional operator.
        /// </summary>
        private WeakReferenceEx<UpdateSaleOrderItemsStatusPanelViewModel> _parentViewModel;
        private bool _selected;
        private SaleOrderItemStatus? _selectedStatus;
        private ObservableRangeCollection<SaleOrderItemStatus> _statuses;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        private bool _firstItemInGroup;
        private bool _lastItemInGroup;

        #endregion

        #region Constructor

        public UpdateSaleOrderItemsStatusPanelItemViewModel(
            IValidationManager validationManager, 
            NavigationManager navigationManager, 
            Messenger messenger,
            ViewParams viewParams, 
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        #endregion

        #region Properties

        #region Commands

        public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder);

        #endregion

        #region Other

        public UpdateSaleOrderItemsStatusPanelViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            // A new weak wrapper is created on each assignment, including for null.
            set { _parentViewModel = new WeakReferenceEx<UpdateSaleOrderItemsStatusPanelViewModel>(value); }
        }

        public OrderItemInfoForReserveDto Model { get; set; }

        /// <summary>
        /// This setter goes through SetProperty only. SetSelection is the path that also notifies
        /// the parent directly.
        /// </summary>
        public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

        public string Name => Model.Name;

        public string Description => Model.Description;

        public string Customer => Model.Customer;

        public string Warehouse => Model.Warehouse;

        public string SONumber => Model.OrderNumber;

        public decimal Ordered => Model.Ordered;

        public string UnitOfMeasure => Model.UnitOfMeasure;

        public ItemType ItemType => Model.ItemType;

        public decimal AvailableQty => Model.AvailableQty;

        public decimal AvailableIncomingPoQty => Model.AvailableIncomingPoQty;

        public bool IsProcessed => Model.IsProcessed;

        public NotReserveAllocationSubType NotReserveAllocationSubType => Model.NotReserveAllocationSubType;

        /// <summary>
        /// Settable independently of Model, and is the identity exposed through IIdModel.
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// Cast from the DTO's raw value. C# performs no range check on enum casts, so an undefined
        /// number passes through as is.
        /// </summary>
        public SaleOrderItemStatus Status => (SaleOrderItemStatus)Model.Status;

        public ObservableRangeCollection<SaleOrderItemStatus> Statuses => _statuses;

        /// <summary>
        /// Null means no change for this row. The parent's Save sends only rows where this has a
        /// value.
        /// </summary>
        public SaleOrderItemStatus? SelectedStatus { get => _selectedStatus; set => SetProperty(() => SelectedStatus, ref _selectedStatus, value); }

        /// <summary>
        /// Change notification lets group styling react when these position flags are reassigned.
        /// </summary>
        public bool FirstItemInGroup { get => _firstItemInGroup; set => SetProperty(() => FirstItemInGroup, ref _firstItemInGroup, value); }

        public bool LastItemInGroup { get => _lastItemInGroup; set => SetProperty(() => LastItemInGroup, ref _lastItemInGroup, value); }

        #endregion

        #endregion

        #region Command methods

        /// <summary>
        /// Packs the row's OrderId with the SaleOrder business object type and hands both values to
        /// the navigation helper. The NameDto only groups the two values.
        /// </summary>
        private void OpenOrder()
        {
            var model = new NameDto
            {
                Id = Model.OrderId,
                BusinessObjectType = BusinessObjectType.SaleOrder
            };

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Writes the field directly and always raises Selected, even when the value is unchanged,
        /// then lets the parent refresh its command state.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
