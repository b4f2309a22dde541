/*
 * Searches serial numbers in two child lists, one for serials still in inventory and one for
 * archived serials, using one shared set of criteria. The view binds the criteria properties, and
 * SearchAsync passes them to both children and runs their searches. Initialization takes an item
 * receipt number from the view parameters, initializes both children and then runs the first
 * search. A refresh repeats the same search. Opening a document passes a row's business object
 * type and id to the transaction navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item.LotSerial
{
    public partial class SearchSerialNumbersViewModel : BaseViewModel
    {
        /// <summary>
        /// These backing fields hold the criteria. ShipOrderNumber is passed only to the in-stock
        /// list, because the archived search takes no ship order number.
        /// </summary>
        private string _serialNumber;
        private string _itemReceiptNumber;
        private string _shipOrderNumber;
        private SearchSerialNumberTab _selectedTab;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        public SearchSerialNumbersViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
            SearchSerializedInventoriesViewModel serializedInventories,
            SearchArchivedSerialViewModel searchArchivedSerialNumbers,
            ITransactionNavigationHelper transactionNavigationHelper) : base(navigationManager, messenger, viewParams)
        {
            SerializedInventories = serializedInventories;
            SearchArchivedSerialNumbers = searchArchivedSerialNumbers;
            _transactionNavigationHelper = transactionNavigationHelper;

            // The inventory serial tab is selected when the screen is created.
            _selectedTab = SearchSerialNumberTab.InventorySerial;
        }

        public SimpleAsyncDelegateCommand ClearFilterCommand => GetAsyncCommand(() => ClearFilterCommand, ClearFilter);

        public SimpleAsyncDelegateCommand SearchCommand => GetAsyncCommand(() => SearchCommand, SearchAsync);
        /// <summary>
        /// The command parameter reaches OpenDocument as an INameModel.
        /// </summary>
        public DelegateCommand OpenDocumentCommand => GetCommand<INameModel>(() => OpenDocumentCommand, OpenDocument);

        public SearchSerializedInventoriesViewModel SerializedInventories { get; }
        public SearchArchivedSerialViewModel SearchArchivedSerialNumbers { get; }

        public SearchSerialNumberTab SelectedTab => _selectedTab;

        public string SerialNumber { get => _serialNumber; set { _serialNumber = value; RaisePropertyChanged(() => SerialNumber); } }
        public string ItemReceiptNumber { get => _itemReceiptNumber; set { _itemReceiptNumber = value; RaisePropertyChanged(() => ItemReceiptNumber); } }
        public string ShipOrderNumber { get => _shipOrderNumber; set { _shipOrderNumber = value; RaisePropertyChanged(() => ShipOrderNumber); } }

        protected override void InitViewParamsInternal()
        {
            // This writes the backing field directly, so no change notification is raised. The
            // value becomes the receipt filter of the first search in InitializeInternal, and the
            // parameter is removed once it has been read.
            _itemReceiptNumber = ViewParams.Get<string>("ItemReceiptNumber");
            ViewParams.RemoveParams("ItemReceiptNumber");
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Both children are initialized before the first search because neither loads on its
            // own at init. The search that follows fills them with the current criteria.
            await base.InitializeInternal();
            await SerializedInventories.Initialize();
            await SearchArchivedSerialNumbers.Initialize();

            await SearchAsync();
            return true;
        }

        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            return SearchAsync();
        }

        private Task ClearFilter()
        {
            // Only the serial and receipt numbers are cleared. ShipOrderNumber keeps its value and
            // still filters the in-stock list in the search that follows. The fields are set
            // directly, so the notifications are raised by hand below.
            _serialNumber = null;
            _itemReceiptNumber = null;
            
            RaisePropertyChanged(() => SerialNumber);
            RaisePropertyChanged(() => ItemReceiptNumber);

            return SearchAsync();
        }

        /// <summary>
        /// Runs the current filter on both lists: in-stock serials by serial, receipt and ship
        /// order number, archived serials by serial and receipt number.
        /// </summary>
        private async Task SearchAsync()
        {
            // The two searches run one after the other, so the archived search starts only after
            // the in-stock search finishes.
            await SerializedInventories.Search(SerialNumber, ItemReceiptNumber, ShipOrderNumber);
            await SearchArchivedSerialNumbers.Search(SerialNumber, ItemReceiptNumber);
        }

        private void OpenDocument(INameModel model)
        {
            // A null parameter or a row without an id is ignored, and nothing is opened.
            if (model?.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value);
        }
    }
}
