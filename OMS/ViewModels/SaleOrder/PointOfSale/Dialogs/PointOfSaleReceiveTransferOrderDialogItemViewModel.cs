/*
 * Holds one transfer-order line in the point-of-sale receive dialog. It exposes the ordered,
 * shipped and received quantities from the wrapped model, and it validates the quantity the user
 * enters to receive. It also lets the user choose an inventory location by name search and open a
 * linked document. Selection changes are reported to the parent dialog view model, which is held
 * through a WeakReferenceEx. Quantity validation is turned off for lines that cannot be received.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using System.Linq;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSaleReceiveTransferOrderDialogItemViewModel : EditViewModel<Domain.Models.TransferOrder.TransferOrderItemModel>, ISelectableItemViewModel
    {
        private readonly InventoryLocationsManager _inventoryLocationsManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// ParentViewModel returns null until a parent is assigned. While it is null, selection
        /// changes are not reported.
        /// </summary>
        private WeakReferenceEx<PointOfSaleReceiveTransferOrderDialogViewModel> _parentViewModel;
        private bool _selected;
        private bool _skipQtyValidation;
        private decimal? _receiveQty;
        private InventoryLocationDto _selectedLocation;
        private ObservableCollection<InventoryLocationDto> _locations;

        public PointOfSaleReceiveTransferOrderDialogItemViewModel(IValidationManager validationManager,
                                                                  ViewParams viewParams,
                                                                  NavigationManager navigationManager,
                                                                  Messenger messenger,
                                                                  InventoryLocationsManager inventoryLocationsManager, ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _inventoryLocationsManager = inventoryLocationsManager;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public AsyncDelegateCommand<SearchFilterModel> LoadLocationItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => LoadLocationItemsByNameCommand, LoadLocationItemsByName);

        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        public PointOfSaleReceiveTransferOrderDialogViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<PointOfSaleReceiveTransferOrderDialogViewModel>(value); }
        }

        public ObservableCollection<InventoryLocationDto> Locations
        {
            get => _locations;
            private set => _locations = value;
        }

        /// <summary>
        /// Location is required with no condition, unlike ReceiveQty, whose required rule can be
        /// switched off.
        /// </summary>
        [RequiredRule(Order = 0)]
        public InventoryLocationDto SelectedLocation
        {
            get => _selectedLocation;
            set => SetProperty(() => SelectedLocation, ref _selectedLocation, value);
        }

        public string Name => Model.Item?.Name;

        public string Description => Model.Item?.Description;

        public IList<NameDto> CustomerNames { get; set; }

        public TransferOrderItemStatus Status
        {
            get { return Model.Status; }
        }

        public decimal? Qty
        {
            get { return Model.Qty; }
        }

        public long? ItemId
        {
            get { return Model.Item?.Id; }
        }

        public long? TransferOrderItemId
        {
            get { return Model.Id; }
        }

        public decimal ShippedQty
        {
            get { return Model.ShippedQty; }
        }

        public decimal? ReceivedQty
        {
            get { return Model.ReceivedQty; }
        }

        /// <summary>
        /// What was shipped and has not been received yet.
        /// </summary>
        public decimal NotReceivedQty
        {
            // ReceivedQty is counted as 0 when null. For example, 6 shipped and 4 received gives
            // 2, and 6 shipped with nothing recorded gives 6.
            get { return ShippedQty - (ReceivedQty ?? 0); }
        }

        public decimal? OrderQty
        {
            get { return Model.RequestsQty; }
        }

        public bool CanReceive
        {
            // These comparisons are on nullable decimals, so a null Qty or ReceivedQty makes the
            // result false. With Qty 10, shipped 6 and received 4, the line can be received. With
            // received 6, it cannot.
            get { return Qty > ReceivedQty && ShippedQty > ReceivedQty; }
        }

        public bool IsNotReceived
        {
            get { return Qty > ReceivedQty; }
        }

        public List<NameDto> ConnectedObjects { get; set; }

        public List<NameDto> Customers { get; set; }

        /// <summary>
        /// Required only while SkipQtyValidation is false. The action rule separately limits the
        /// value to CanReceiveQty.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(SkipQtyValidation))]
        [ActionRule(Action = nameof(ValidateReceiveQty), ErrorMessageProperty = nameof(ReceiveQtyErrorMessage))]
        public decimal? ReceiveQty
        {
            get => _receiveQty;
            set => SetProperty(() => ReceiveQty, ref _receiveQty, value);
        }

        public string ReceiveQtyErrorMessage { get; set; }

        public bool SkipQtyValidation
        {
            set
            {
                // A line that cannot be received always skips validation, whatever value is
                // passed. Revalidating ReceiveQty right away lets the required rule's error appear
                // or clear at once.
                _skipQtyValidation = !CanReceive || value;
                Validate(() => ReceiveQty);
            }

            get => _skipQtyValidation;
        }

        public bool Selected
        {
            get => _selected;
            // After a change, the parent is told so that it can react to the new selection across
            // all lines.
            set { _selected = value; RaisePropertyChanged(() => Selected); ParentViewModel?.SelectionChanged(); }
        }

        private decimal? CanReceiveQty
        {
            // Unlike NotReceivedQty, this returns null when ReceivedQty is null instead of
            // treating it as 0.
            get
            {
                var shippedQty = ShippedQty;
                var receievedQty = ReceivedQty;

                if (receievedQty == null)
                {
                    return null;
                }

                return shippedQty - receievedQty.GetValueOrDefault();
            }
        }

        public void SelectInternal(bool value)
        {
            Selected = value;
        }

        public async Task<bool> LoadLocationItemsByName(SearchFilterModel filter)
        {
            IList<InventoryLocationDto> items = await _inventoryLocationsManager.LoadItemsWithoutCountByName(filter);

            // Keeps the current selection choosable when the search results leave it out. If the
            // search returns A and B and C is selected, the list becomes C, A, B. A null result
            // skips this step.
            if (items?.Any(x => x.Id == SelectedLocation?.Id) == false && SelectedLocation != null)
            {
                items.Insert(0, SelectedLocation);
            }

            // The setter raises no notification, so the change is raised by hand. A null search
            // result clears the list.
            Locations = items != null ? new ObservableCollection<InventoryLocationDto>(items) : null;
            RaisePropertyChanged(() => Locations);

            return true;
        }

        public async Task<InventoryLocationDto> LoadLocationItemsById(long id)
        {
            // Yields the first match for the single id, or null when nothing comes back.
            var res = await _inventoryLocationsManager.LoadByIds(new List<long> { id }, null, null);

            return res.FirstOrDefault();
        }

        protected override Task<bool> InitializeInternal()
        {
            // The base task is started first, and the line setup below runs before the caller
            // awaits it.
            var initializeInternalTask = base.InitializeInternal();

            // Starts with quantity validation off, so an empty ReceiveQty shows no error until
            // something sets the flag to false.
            SkipQtyValidation = true;
            // Model.CustomerNames must not be null, since LINQ Select throws on a null source.
            CustomerNames = Model.CustomerNames.Select(x => new NameDto { Name = x }).ToList();

            return initializeInternalTask;
        }

        private bool ValidateReceiveQty()
        {
            bool isValid;

            if (!ReceiveQty.HasValue)
            {
                ReceiveQtyErrorMessage = null;
                return true;
            }
            else
            {
                // The comparison is lifted: when CanReceiveQty is null, it is false and the value
                // fails. With 2 receivable, entering 3 fails and entering 2 passes.
                isValid = ReceiveQty.Value <= CanReceiveQty;
            }

            if (!isValid)
            {
                // The limit is formatted with the shared quantity format, so the message matches
                // how quantities are shown elsewhere.
                ReceiveQtyErrorMessage = $"Qty can’t be more than {string.Format(RoundConstants.QtyShortStringFormat, CanReceiveQty)}";
                return isValid;
            }

            return isValid;
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // Returns early when there is nothing to open. Otherwise the document is opened by its
            // business object type and id.
            if (model?.Id == null)
                return;
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }
    }
}
