/*
 * Filters the purchase order's lines by search text, runs paged checklist and vendor searches, and
 * opens vendor screens. It also emails and prints order reports, loads the vendor's contact cards,
 * and starts the purchase-request and suggestion commands. Each email command first asks to save
 * the order, then builds one report parameter object from the current model, lines and expenses
 * and hands it to a print service. Paged searches replace their collection on the first page and
 * append on later ones. Contact cards are deduplicated by email, and the vendor's own email is
 * added as a default entry.
 */
using System.Collections.ObjectModel;
using OMS.Core.Helpers;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Helpers.Report;
using OMS.Helpers.Report.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel,
        PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<PurchaseOrderModel>
    {
        /// <summary>
        /// Decides whether an object stays visible under the current search. An empty query keeps
        /// everything. Placeholder empty lines and lines with no selected item are always kept.
        /// Other objects are rejected. A line matches if the query appears in its item name,
        /// manufacturer part number, any tag text or any description text.
        /// </summary>
        public bool FilterItems(object obj)
        {
            if (string.IsNullOrEmpty(SearchQuery))
            {
                return true;
            }
            if (obj is PurchaseOrderItemViewModel view)
            {
                if (view.IsEmptyItem)
                {
                    return true;
                }

                if (view.SelectedItem == null)
                {
                    return true;
                }

                if (string.IsNullOrEmpty(SearchQuery))
                {
                    return true;
                }

                // Both sides are upper-cased with the invariant culture, so the query "bolt"
                // matches the name "Hex BOLT". A null part number counts as no match.
                bool itemName = view.SelectedItem.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant());
                bool itemManufacturePartNumber =
                    view.SelectedItem.ManufacturerPartNumber?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) ?? false;

                var itemTags = string.IsNullOrEmpty(SearchQuery) || view.Tags?.Count > 0 && view.Tags.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()));
                bool itemDescriptions = view.Descriptions?.Count > 0 && view.Descriptions.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()));
                return itemName || itemManufacturePartNumber || itemTags || itemDescriptions;
            }

            return false;
        }

        #region Search

        private async Task<bool> SearchChecklists(SearchFilterModel filter)
        {
            var checklists = await _orderChecklistService.Search(filter.GetNameFilter());

            // Skip of zero means the first page, so the old results are replaced. Any other Skip
            // appends this page to the rows already loaded.
            if (filter.Skip == 0)
            {
                Checklists = new ObservableRangeCollection<OrderChecklistDto>(checklists);
            }
            else
            {
                Checklists.AddRange(checklists);
            }

            // Reports whether this page returned any rows.
            return checklists.Any();
        }
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
            // Uses the same first-page rule as the checklist search, with the name filter turned
            // into a vendor filter.
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }
        #endregion Search

        private void OpenVendorEdit()
        {
            // Passes the selected vendor's id, which is null when no vendor is selected.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, SelectedVendor?.Id);
        }
        private bool CanOpenVendorList()
        {
            // Requires a vendor with an id. OpenVendorList reads SelectedVendor.Name without a
            // null check.
            return SelectedVendor?.Id != null;
        }
        private void OpenVendorList()
        {
            // The vendor name is stored in ViewParams before the list is shown.
            ViewParams["OpenVendorListName"] = SelectedVendor.Name;
            _navigationExplorer.ShowVendorList();
        }
        #region Email & PrintReports
        private async Task<bool> EmailReport(BaseChildControl window)
        {
            // When AskToSaveOrder returns false, nothing is emailed and false is returned.
            if (!await AskToSaveOrder())
            {
                return false;
            }
            return await EmailReport(false);
        }

        /// <summary>
        /// Emails the purchase order report; printCurrency selects the currency version.
        /// </summary>
        private async Task<bool> EmailReport(bool printCurrency)
        {
            return await _purchaseOrderPrintService.EmailReport(GetReportParamModel(printCurrency));
        }

        /// <summary>
        /// The report parameters of the current order: its lines and expenses.
        /// </summary>
        private PurchaseOrderReportParam GetReportParamModel(bool printCurrency)
        {
            return new PurchaseOrderReportParam
            {
                Model = Model,
                Items = GerOrderItems(),
                Expenses = GetExpenses(),
                PrintCurrency = printCurrency
            };
        }

        private async Task<bool> EmailTo3Pl()
        {
            if (!await AskToSaveOrder())
            {
                return false;
            }
            // The 3PL email always uses the non-currency parameters but goes through its own print
            // service.
            PurchaseOrderReportParam reportParamModel = GetReportParamModel(false);
            return await _purchaseOrder3PlPrintService.EmailReport(reportParamModel);
        }

        private async Task<bool> EmailCurrencyReport(BaseChildControl window)
        {
            if (!await AskToSaveOrder())
            {
                return false;
            }
            return await EmailReport(true);
        }

        private async Task PrintProductionLabelWithPrice()
        {
            // Takes checked production lines that have an item id and a quantity. If none are
            // checked, it falls back to every such line. For example, with three production lines
            // and one checked, only that one is printed; with none checked, all three are.
            var orderedItems = OrderItems.Where(x => x.Selected && x.Model.Item != null && x.Model.Item.Id.HasValue && x.Model.Item.Type == ItemType.Production && x.Qty.HasValue).ToList();
            if (orderedItems.Count == 0)
            {
                orderedItems = OrderItems.Where(x => x.Model.Item != null && x.Model.Item.Id.HasValue && x.Model.Item.Type == ItemType.Production && x.Qty.HasValue).ToList();
            }
            // Each pair is an item id and the quantity to label.
            var items = orderedItems.Select(x => new KeyValuePair<long, decimal>(x.Model.Item.Id.Value, x.Qty.Value)).ToList();
            await _productionDoorStickerLabelService.PrintLabelWithPrice(items, GetMarkerLabelAprContext(orderedItems));
        }
        private ProductionMarkerLabelAprContext GetMarkerLabelAprContext(IList<PurchaseOrderItemViewModel> items)
        {
            // Ids are the order line ids (Model.Id), not item ids, and duplicates are removed.
            return new ProductionMarkerLabelAprContext
            {
                DocumentType = BusinessObjectType.PurchaseOrder,
                Ids = items.Where(x => x.Model.Item.Type == ItemType.Production).Select(x => x.Model.Id.Value).Distinct().ToList()
            };
        }
        private void OpenTaskInWeb(INameModel task)
        {
            // A null task or a task without an id does nothing. Otherwise the tasks popup is
            // closed before the web page opens.
            if (task?.Id == null)
            {
                return;
            }

            IsOpenTasksWebPopupOpen = false;
            _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
        }
        #endregion Email & PrintReports

        #region ContactCard

        public async Task SearchVendorContactCards(bool selectDefault = false)
        {
            // With no vendor, both the selected and the available cards are reset to empty
            // collections.
            if (SelectedVendor == null)
            {
                SelectedContactCard = new ObservableCollection<VendorContactCardShortModel>();
                ContactCards = new ObservableCollection<VendorContactCardShortModel>();
                return;
            }

            // Fetches only this vendor's cards flagged for purchase orders, with an empty name
            // filter.
            var result = await _vendorService.SearchShortContactCards(new VendorContactCardFilterModel
            {
                VendorIds = new List<long> { SelectedVendor.Id.Value },
                Name = string.Empty,
                PurchaseOrder = true
            });

            var collection = new ObservableCollection<VendorContactCardShortModel>();
            foreach (var item in result.Where(x => !string.IsNullOrEmpty(x.Email)).ToList())
            {
                if (!collection.Any(x => x.Email.Equals(item.Email, StringComparison.OrdinalIgnoreCase)))
                {
                    collection.Add(item);
                }
            }

            // The vendor's own email is added as a card in a "Default" group, unless a card
            // already has that email.
            if (!string.IsNullOrWhiteSpace(SelectedVendor.Email) &&
                !collection.Any(x => x.Email.Equals(SelectedVendor.Email, StringComparison.OrdinalIgnoreCase)))
            {
                var vendorContactCard = new VendorContactCardShortModel
                {
                    Email = SelectedVendor.Email,
                    Title = SelectedVendor.Email,
                    ContactName = SelectedVendor.Email,
                    Group = new NameModel
                    {
                        Name = "Default"
                    }
                };

                collection.Add(vendorContactCard);
            }

            // The selection is replaced only when selectDefault is true, using the cards checked
            // by default. Otherwise the previous selection is kept as it is.
            if (selectDefault)
            {
                SelectedContactCard = new ObservableCollection<VendorContactCardShortModel>(
                    collection.Where(x => x.CheckedByDefault));
            }

            // Assigned after the selection is set.
            ContactCards = collection;
        }

        #endregion ContactCard
        private async Task SuggestPo()
        {
            // Delegates to the shared suggestion routine.
            await SuggestPoInternal();
        }

        private bool CanSuggestPoSafetyStock()
        {
            // Enabled under the same rule as ShowSuggestPo: the order must take lines and have a
            // warehouse.
            return ShowSuggestPo;
        }

        private async Task PoRequests()
        {
            // The command form always uses the whole-warehouse picker rather than the one limited
            // to the line's item.
            await PoRequests(false);
        }

        /// <summary>
        /// Opens the purchase request picker of the selected warehouse; fromItem limits it to the
        /// requests of the selected line's item.
        /// </summary>
        public Task PoRequests(bool fromItem) => FindPoRequestAndLinkItemsFromSuggestionsAsync(null, fromItem);

        /// <summary>
        /// Purchase requests can be pulled in while the order still takes lines: a new order, a
        /// draft or an order whose status allows updates.
        /// </summary>
        public bool ShowPoRequests => IsNew || IsDraft || CanUpdate;

        /// <summary>
        /// The safety-stock suggestion fills the order for its warehouse, so it needs one besides
        /// an order that takes lines.
        /// </summary>
        public bool ShowSuggestPo => ShowPoRequests && SelectedWarehouse != null;
    }
}
