/*
 * Uploads serial numbers for this receipt and loads the selected line item's price history, split
 * by vendor. UploadSerialAsync runs the upload manager and persists its values only when the
 * receipt already has an Id. LoadPriceHistory reads the selected item and vendor, fetches the
 * history, and fills two bound collections plus their empty flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Item.Item;
using OMS.Resources;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<Domain.Models.ItemReceipt.ItemReceiptModel, Domain.Models.ItemReceipt.ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<Domain.Models.ItemReceipt.ItemReceiptModel>, IContainsMarkerDetailedPanel
    {
        public async Task UploadSerialAsync()
        {
            await _uploadSerialNumbersManager.UploadAsync();

            if (_uploadSerialNumbersManager.HasValues())
            {
                // A receipt with no Id is not saved here; its uploaded values stay in the
                // manager's cache, yet the success message still shows.
                if (Model.Id != null)
                {
                    await _uploadSerialNumbersManager.SaveAsync();
                    // The cache is cleared only after a save, so unsaved values are kept.
                    _uploadSerialNumbersManager.CleanCache();
                }
                _messageDialog.Show(OMS.Resources.Dictionary.m_SuccessfullyUploaded, Shared.Common.Enums.MessageType.Info);
            }
        }

        public async Task LoadPriceHistory()
        {
            var itemId = SelectedItem?.SelectedItem?.Id;
            // With no item selected, both lists are reset to empty and both empty flags are set.
            if (itemId is null)
            {
                OtherPriceHistory = new ObservableCollection<ItemPriceHistoryDto>();
                CurrentPriceHistory = new ObservableCollection<ItemPriceHistoryDto>();
                NoOtherPriceHistory = true;
                NoCurrentPriceHistory = true;
                PriceHistory = null;
            }
            else
            {
                long? vendorId = SelectedVendor?.Id;
                IsPriceHistoryLoading = true;
                PriceHistory = await _itemService.LoadItemPriceHistory(itemId.Value, null, null);
                // When no vendor is selected, vendorId is null, so only entries with a null
                // VendorId count as current. For example, with vendor 5 and history vendors {5, 7,
                // 5}, current gets 2 entries and other gets 1.
                OtherPriceHistory = new ObservableCollection<ItemPriceHistoryDto>(PriceHistory.Where(h => h.VendorId != vendorId));

                CurrentPriceHistory = new ObservableCollection<ItemPriceHistoryDto>(PriceHistory.Where(h => h.VendorId == vendorId));

                if (OtherPriceHistory.Count == 0) NoOtherPriceHistory = true;
                else NoOtherPriceHistory = false;
                if (CurrentPriceHistory.Count == 0) NoCurrentPriceHistory = true;
                else NoCurrentPriceHistory = false;

                IsPriceHistoryLoading = false;
            }
        }
    }
}
