/*
 * Detail screen for one pallet. InitViewParamsInternal takes the pallet number from the view
 * parameters, and InitializeInternal then loads the full overview through PalletService using that
 * number, so the parameters must be read first. Fill builds a fresh block view model for each
 * section and replaces the two row collections in place. OpenTransactionCommand hands a clicked
 * link reference to the transaction navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.Pallet.Overview
{
    public class PalletOverviewDetailViewModel : BaseViewModel
    {
        private readonly PalletService _palletService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        private string _palletNumber;
        private PalletOverviewHeaderViewModel _header;
        private PalletOverviewInventoryViewModel _inventory;
        private PalletOverviewReceivedViewModel _received;
        private PalletOverviewCustomerViewModel _customer;
        private PalletOverviewProductionViewModel _production;

        /// <summary>
        /// Transfers and Allocations keep the same collection instances for the life of the screen
        /// and are refilled with ReplaceRange, so views bound to them stay attached.
        /// </summary>
        public ObservableRangeCollection<PalletOverviewPromisedToRowViewModel> Transfers { get; } =
            new ObservableRangeCollection<PalletOverviewPromisedToRowViewModel>();

        public ObservableRangeCollection<PalletOverviewPromisedToRowViewModel> Allocations { get; } =
            new ObservableRangeCollection<PalletOverviewPromisedToRowViewModel>();

        public PalletOverviewDetailViewModel(NavigationManager navigationManager,
                                             Messenger messenger,
                                             ViewParams viewParams,
                                             PalletService palletService,
                                             ITransactionNavigationHelper transactionNavigationHelper) : base(navigationManager, messenger, viewParams)
        {
            _palletService = palletService;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        /// <summary>
        /// Every section property has a private setter that raises change notification, because
        /// Fill swaps whole block view models rather than updating them.
        /// </summary>
        public string PalletNumber
        {
            get => _palletNumber;
            private set
            {
                _palletNumber = value;
                RaisePropertyChanged(() => PalletNumber);
            }
        }

        public PalletOverviewHeaderViewModel Header
        {
            get => _header;
            private set
            {
                _header = value;
                RaisePropertyChanged(() => Header);
            }
        }

        public PalletOverviewInventoryViewModel Inventory
        {
            get => _inventory;
            private set
            {
                _inventory = value;
                RaisePropertyChanged(() => Inventory);
            }
        }

        public PalletOverviewReceivedViewModel Received
        {
            get => _received;
            private set
            {
                _received = value;
                RaisePropertyChanged(() => Received);
            }
        }

        public PalletOverviewCustomerViewModel Customer
        {
            get => _customer;
            private set
            {
                _customer = value;
                RaisePropertyChanged(() => Customer);
            }
        }

        public PalletOverviewProductionViewModel Production
        {
            get => _production;
            private set
            {
                _production = value;
                RaisePropertyChanged(() => Production);
            }
        }

        /// <summary>
        /// These flags are computed from Transfers and are not notified when the collection
        /// changes, so Fill raises them explicitly.
        /// </summary>
        public bool HasTransfer => Transfers.Any();

        public bool HasNoTransfer => !Transfers.Any();

        public string NoTransferText => Resources.Dictionary.l_PalletOverview_NotAllocatedToTransfer;

        /// <summary>
        /// Routes the NameDto passed by the view to OpenTransactionAsync.
        /// </summary>
        public AsyncDelegateCommand<NameDto> OpenTransactionCommand =>
            GetAsyncCommand<AsyncDelegateCommand<NameDto>, NameDto>(() => OpenTransactionCommand,
                                                                   OpenTransactionAsync);

        protected override void InitViewParamsInternal()
        {
            // Reads the "InputParameter" entry; any value that is not a string leaves PalletNumber
            // null.
            PalletNumber = ViewParams["InputParameter"] as string;
        }

        protected override async Task<bool> InitializeInternal()
        {
            PalletOverviewResultDto result = await _palletService.LoadFullOverviewAsync(PalletNumber);

            // A null result returns false and leaves the previously built blocks and rows
            // untouched.
            if (result == null)
            {
                return false;
            }

            Fill(result);
            return true;
        }

        private void Fill(PalletOverviewResultDto result)
        {
            // The source type defaults to SinglePallet when the header is missing, matching the
            // header block's own fallback, and is passed to the customer block.
            PalletSourceType sourceType = result.Header?.SourceType ?? PalletSourceType.SinglePallet;

            Header = new PalletOverviewHeaderViewModel(result.Header);
            Inventory = new PalletOverviewInventoryViewModel(result.Inventory);
            Received = new PalletOverviewReceivedViewModel(result.Received);
            Customer = new PalletOverviewCustomerViewModel(result.Customer, sourceType);
            Production = new PalletOverviewProductionViewModel(result.Production);

            // A null list becomes empty. Every allocation becomes a row here, including those with
            // zero AllocatedQty, unlike the promised-to block.
            List<PalletOverviewPromisedToRowViewModel> allocations = (result.Allocations ?? new List<PalletOverviewAllocationDto>())
                .Select(x => new PalletOverviewPromisedToRowViewModel(x))
                .ToList();

            Allocations.ReplaceRange(allocations);
            // Transfers reuses the same row instances, filtered by IsTransfer, so both lists show
            // identical rows.
            Transfers.ReplaceRange(allocations.Where(x => x.IsTransfer));

            // Raised after the ReplaceRange calls so the flags reflect the new Transfers contents.
            RaisePropertyChanged(() => HasTransfer);
            RaisePropertyChanged(() => HasNoTransfer);
        }

        private async Task<bool> OpenTransactionAsync(NameDto reference)
        {
            // References without an Id cannot be opened and return false.
            if (reference == null || !reference.Id.HasValue)
            {
                return false;
            }

            // Opens the transaction using the reference's business object type and Id; the two
            // remaining arguments are passed as null.
            await _transactionNavigationHelper.OpenTransaction(reference.BusinessObjectType, reference.Id, null, null);
            return true;
        }
    }
}
