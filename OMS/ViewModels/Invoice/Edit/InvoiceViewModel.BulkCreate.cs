/*
 * Creates catalogue items in bulk from invoice lines that have only a typed name, binds the new
 * items back to those lines, attaches chosen PDF files, and fills description and tag collections
 * on line view models. BulkCreate sends the name, first description text and rate of each
 * qualifying line to the item service. It reloads the returned ids as selling items for the
 * current customer and warehouses, matches them to lines by name, then refreshes the view, totals
 * and counts. Wait(true) and Wait(false) bracket the long-running work in both async methods.
 */
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.TransactionPanel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>,
        ICustomerPaymentBasedViewModel,
        IPaymentBasedViewModel,
        IDiscountableOrderModel,
        IDiscountableOrder,
        IDiscountable,
        ISyncEntityViewModel,
        IIdModel,
        IInvoiceDetailedPanelParent,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<InvoiceModel>,
        ICalculateOrderTotal
    {
        /// <summary>
        /// Explicit interface members forward to the base class, so the interface and the base
        /// share one stored value.
        /// </summary>
        bool IPaymentBasedViewModel.CanAddPayment
        {
            get => base.CanAddPayment;
            set => base.CanAddPayment = value;
        }

        long? IIdModel.Id
        {
            get => base.Id;
            set => base.Id = value;
        }

        private async Task BulkCreate()
        {
            try
            {
                // A line qualifies only if it is selected, has no bound item id (this also holds
                // when Model or Item is null), has a non-empty name and is not flagged empty.
                var selectedItems = OrderItems.Where(x => x.Selected && x.Model?.Item?.Id == null && !string.IsNullOrEmpty(x.ItemName) && x.IsEmptyItem == false).ToList();

                var bulkItems = selectedItems.Select(x => new BulkCreateItemsModel()
                {
                    ItemName = x.ItemName,
                    Description = x.Descriptions?.FirstOrDefault()?.Text,
                    Rate = x.Rate
                }).ToList();

                // The finally block turns the wait state off even when the item service throws.
                Wait(true);

                var createdItemIds = await _itemService.BulkCreate(bulkItems);

                // The new items are reloaded with customer, warehouse and allocation context and
                // all price levels, so the bound lines receive pricing and stock data.
                var selectedSellingItems = await _itemService.LoadSellingItemsByIds(new()
                {
                    Ids = createdItemIds,
                    UomType = UnitOfMeasureBusinessObjectType.Item,
                    CustomerId = SelectedCustomer?.Id,
                    WarehouseId = Warehouse?.Id,
                    AllocationWarehouseId = AllocationWarehouse?.Id,
                    ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation,
                    LoadAllPriceLevels = true
                });

                foreach (var item in selectedSellingItems)
                {
                    // Matching uses exact, case-sensitive name equality and takes the first hit,
                    // so when two selected lines share a name only the first is bound.
                    var itemVm = selectedItems.FirstOrDefault(x => x.ItemName == item.Name);
                    if (itemVm != null)
                    {
                        await itemVm.SetSelectedItemBase(item, false);
                    }
                }

                // Totals and counts are recomputed only after every matched line has been bound.
                await RefreshView();

                UpdateTotal();
                UpdateCounts();
            }
            finally
            {
                Wait(false);
            }
        }

        private async void UploadFile()
        {
            // Files are attached one at a time, each awaited before the next.
            Wait(true);
            var dialog = new Microsoft.Win32.OpenFileDialog { Title = "Select file/s to attach", DefaultExt = ".pdf", Filter = "Pdf files (*.pdf)|*.pdf", Multiselect = true };
            if (dialog.ShowDialog() == true)
            {
                foreach (var file in dialog.FileNames)
                {
                    // One attachment per chosen file; nothing is attached when the dialog is cancelled.
                    await AttachFilesList.AttachFile(file);
                }
            }
            Wait(false);
        }

        private void TrySetDescription(InvoiceItemViewModel vm, string description)
        {
            // Null or empty text changes nothing, but whitespace-only text is still written.
            if (!string.IsNullOrEmpty(description))
            {
                // An existing default description is overwritten; otherwise a new default
                // InvoiceItem description is created, and the list itself is created if missing.
                var model = vm.Descriptions?.FirstOrDefault(x => x.ShowAsDefault);
                if (model == null)
                {
                    model = new()
                    {
                        ShowAsDefault = true,
                        Type = BusinessObjectType.InvoiceItem,
                        DescriptionType = DefaultItemDescriptionType.None,
                    };

                    if (vm.Descriptions == null)
                    {
                        vm.Descriptions = new()
                        {
                            model
                        };
                    }
                    else
                    {
                        vm.Descriptions.Add(model);
                    }
                }
                model.Text = description;
            }
        }

        private void TrySetTags(InvoiceItemViewModel vm, string tags)
        {
            // Tags are appended to any existing ones, not replaced; splitting "a;;b" adds three
            // tags, including an empty one.
            if (!string.IsNullOrWhiteSpace(tags))
            {
                if (vm.Tags == null)
                {
                    vm.Tags = new();
                }

                tags.Split(';').ToList().ForEach(s => vm.Tags.Add(new() { Text = s }));
            }
        }
    }
}
