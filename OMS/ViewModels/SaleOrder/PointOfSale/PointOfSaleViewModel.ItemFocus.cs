/*
 * Drives item search from the point-of-sale search box. Setting SearchQuery to a different value
 * starts a search through the search item manager without awaiting it, passing the current barcode
 * cancellation source. RefreshBarcodeCancellationTokenSource cancels that source and replaces it,
 * so earlier searches can be cancelled when a new one begins. The clear methods write the backing
 * fields directly, so clearing a query does not start a search.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using OMS.Controls.Helpers;
using OMS.Core.Managers;
using OMS.Domain.Models.Filter;
using OMS.View.Core.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleViewModel
    {
        #region Property

        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                // SetProperty returns true only when the value changed, so entering the same text
                // again starts no new search; the search task is not awaited.
                if (SetProperty(() => SearchQuery, ref _searchQuery, value))
                    SearchItem(value).Forget();
            }
        }

        #endregion
        
        #region Command

        public DelegateCommand SetCursorToScanItemFieldCommand => GetCommand(() => SetCursorToScanItemFieldCommand, SetCursorToScanItemField);

        public void SetCursorToScanItemField()
        {
            ScanItemFocusModel = new SetFocusModel
            {
                Focus = true,
                Parameter = SearchQuery
            };
        }
        
        public void ClearItemSearchQuery()
        {
            _searchQuery = null;

            RaisePropertyChanged(nameof(SearchQuery));
        }
        
        public void ClearCustomerSearchQuery()
        {
            _customePhoneNumberSearch = null;

            RaisePropertyChanged(nameof(CustomerPhoneNumberSearch));
        }
        
        public void RefreshBarcodeCancellationTokenSource()
        {
            _searchItemBarcodeCancellationTokenSource?.Cancel();
            _searchItemBarcodeCancellationTokenSource = new CancellationTokenSource();
        }
        
        #endregion
        
        #region Method

        private async Task SearchItem(string value)
        {
            await _pointOfSaleSearchItemManager.SearchItem(value, _searchItemBarcodeCancellationTokenSource);
        }

        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            var res = await _pointOfSaleSearchItemManager.SearchItemByName(filter, _searchItemBarcodeCancellationTokenSource);

            // The query is cleared only when the name search reports success.
            if (res)
            {
                ClearItemSearchQuery();
            }

            return res;
        }
        
        private void SetCursorToFindItemField(string query)
        {
            // Passes the query as the focus parameter with AutoSearch set, unlike the scan-field
            // request, which leaves AutoSearch unset.
            ItemFocusModel = new SetFocusModel
            {
                Focus = true,
                Parameter = query,
                AutoSearch = true
            };
        }
        #endregion
    }
}
