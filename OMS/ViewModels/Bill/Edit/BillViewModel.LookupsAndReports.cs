/*
 * Part of the bill edit view model that fills the lookup lists behind the searchable pickers,
 * opens edit dialogs to add vendors, tags, attention-needed reasons, warehouses and user tasks,
 * and runs the print, e-mail and save-report commands. The search methods share one paging
 * pattern: a filter with Skip of zero replaces the bound collection, a later page appends to it,
 * and the returned flag says whether that page had any rows. Dialog inputs travel through the
 * shared ViewParams dictionary, which is filled before each navigation call, and a dialog's result
 * is read back with GetOutputResult. Report commands check the bill and pass
 * CheckChangedAndQuickSave before building report parameters from Model and GetItems.
 */
using OMS.ViewModels.Core.Report;
using DevExpress.Data.Extensions;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Extensions;
using OMS.Domain.Models;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Orders.Currency;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Contact;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Bill.Edit.CustomerSales;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Orders.Currency;
using System.ComponentModel;

namespace OMS.ViewModels.Bill.Edit
{
    public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>,
                ISyncEntityViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>,  IPaymentBasedViewModel
    {
        /// <summary>
        /// Pages through the BillTransportOrders dynamic dictionary by name into SCACNumbers, and
        /// returns false for an empty page.
        /// </summary>
        async Task<bool> SearchSCACNumbersByName(SearchFilterModel filter)
        {
            var scacNumbers = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                DictionaryType = DynamicDictionaryType.BillTransportOrders,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
            });

            // A Skip of zero starts a new search, so the list is rebuilt. With Take 20, Skip 0
            // replaces the list and Skip 20 appends rows 21 to 40 to it.
            if (filter.Skip == 0)
            {
                SCACNumbers = new ObservableRangeCollection<DynamicDictionaryItemDto>(scacNumbers);
            }
            else
            {
                SCACNumbers.AddRange(scacNumbers);
            }

            return scacNumbers.Any();
        }

        /// <summary>
        /// Opens the dynamic dictionary editor for a new BillTransportOrders entry, since Id is
        /// null. The dialog result is not read here, so SCACNumbers keeps its current rows.
        /// </summary>
        void EditSCACNumber()
        {
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = DynamicDictionaryType.BillTransportOrders;
            _navigationExplorer.ShowDynamicDictionaryEditDialog();
        }

        /// <summary>
        /// Opens the vendor editor for a new freight company vendor, prefilled with the name typed
        /// in the picker. A vendor that comes back is put at the top of Vendors and selected.
        /// </summary>
        void AddNewVendor(string? vendorName)
        {
            ViewParams["InputParameter"] = true;
            ViewParams["VendorTypeId"] = FreightCompanyVendorTypeId;
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = vendorName;

            // A dialog that yields no VendorModel output ends here, with Vendors and the selection
            // unchanged.
            if (_navigationExplorer.ShowVendorEditDialog().GetOutputResult<VendorModel>() is not { } vendor)
            {
                return;
            }

            var itemToAdd = new VendorListDto
            {
                Id = vendor.Id,
                Name = vendor.DisplayName
            };

            // The payment term is copied only when the vendor has one, so otherwise the list entry
            // keeps its default.
            if (vendor.PaymentTerm is not null)
            {
                itemToAdd.PaymentTerm = vendor.PaymentTerm;
            }

            // The vendor is inserted into Vendors before it becomes SelectedVendor, so the
            // selected entry is already in the picker's list.
            Vendors.Insert(0, itemToAdd);
            SelectedVendor = itemToAdd;
        }

        #region Tags

        /// <summary>
        /// Same paging as the SCAC search, limited to active tags of the Bill business object type.
        /// </summary>
        async Task<bool> SearchTagsByName(SearchFilterModel filter)
        {
            var tags = await _documentTagService.Search(new DocumentTagFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                ActiveState = ActiveState.Active,
                BusinessObjectType = BusinessObjectType.Bill
            });

            if (filter.Skip == 0)
            {
                TagSuggestions = new ObservableRangeCollection<DocumentTagDto>(tags);
            }
            else
            {
                TagSuggestions.AddRange(tags);
            }

            return tags.Any();
        }

        /// <summary>
        /// Opens the tag editor for a new bill tag named from the search text. A created tag is put
        /// first in the suggestions and selected.
        /// </summary>
        void AddNewTag(string? name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            ViewParams["InputParameter"] = BusinessObjectType.Bill;

            if (_navigationExplorer.ShowDocumentTagEditDialog().GetOutputResult<DocumentTagDto>() is not { } tag)
            {
                return;
            }

            // No search may have run yet, so the suggestions are created empty to make the Insert
            // work.
            TagSuggestions ??= [];

            TagSuggestions.Insert(0, tag);
            SelectedTag = tag;
        }

        /// <summary>
        /// Acts only when the picked tag's Id is exactly 0. A null pick, a null Id or any other Id
        /// returns at once. It then opens the tag editor and selects the created tag if the dialog
        /// was confirmed with output; otherwise it puts back the previous selection.
        /// </summary>
        async Task ConfirmTagSelectionViaDialog(DocumentTagDto? picked, DocumentTagDto? previous)
        {
            if (picked?.Id is not 0)
            {
                return;
            }

            var result = _navigationExplorer.ShowDocumentTagEditDialog();
            SelectedTag = result.Result is true && result.GetOutputResult<DocumentTagDto>() is { } tag
               ? tag : previous;

            // Nothing here is awaited; the method runs to its end synchronously.
            await Task.CompletedTask;
        }

        async Task LoadRelatedGeneralTags()
        {
            // The tag suggestions start with the first page of active bill tags.
            await SearchTagsByName(new SearchFilterModel { Skip = 0, Take = 50 });
        }

        #endregion

        #region Attention Needed Reason

        /// <summary>
        /// Pages attention-needed reasons for the Bill business object type into the suggestions,
        /// using the same Skip rule as the other searches.
        /// </summary>
        async Task<bool> SearchAttentionNeededReasonsByName(SearchFilterModel filter)
        {
            var items = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
            {
                Name = filter.Search,
                BusinessObjectType = BusinessObjectType.Bill,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                AttentionNeededReasonSuggestions = new ObservableRangeCollection<AttentionNeededReasonListItemDto>(items);
            }
            else
            {
                AttentionNeededReasonSuggestions.AddRange(items);
            }

            return items.Count is not 0;
        }

        /// <summary>
        /// Opens the reason editor for a new bill reason and turns the saved reason into a list
        /// entry. The entry goes first in the suggestions and is selected.
        /// </summary>
        void AddNewAttentionNeededReason(string? name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            ViewParams["InputParameter"] = BusinessObjectType.Bill;

            var itemResult = _navigationExplorer.ShowAttentionNeededReasonEditDialog().GetOutputResult<AttentionNeededReasonDto>();
            // Both a missing result and a result whose Id is still null end here, so only a stored
            // reason is added.
            if (itemResult is not { Id: not null })
            {
                return;
            }

            // The list item copies the fields shown in the picker from the edit DTO, because the
            // suggestions hold list items rather than edit models.
            var item = new AttentionNeededReasonListItemDto
            {
                Id = itemResult.Id,
                Name = itemResult.Name,
                Description = itemResult.Description,
                BusinessObjectType = itemResult.BusinessObjectType,
            };

            AttentionNeededReasonSuggestions ??= [];

            AttentionNeededReasonSuggestions.Insert(0, item);
            SelectedAttentionNeededReason = item;
        }

        /// <summary>
        /// Same flow as the tag confirmation: only a picked Id of 0 opens the editor. A confirmed
        /// reason is mapped to a list item; a cancel restores previous.
        /// </summary>
        async Task ConfirmAttentionNeededSelectionViaDialog(AttentionNeededReasonListItemDto? picked, AttentionNeededReasonListItemDto? previous)
        {
            if (picked?.Id is not 0)
            {
                return;
            }

            var result = _navigationExplorer.ShowAttentionNeededReasonEditDialog();
            SelectedAttentionNeededReason = result.Result is true && result.GetOutputResult<AttentionNeededReasonDto>() is { } reason
               ? new AttentionNeededReasonListItemDto
               {
                   Id = reason.Id,
                   Name = reason.Name,
                   Description = reason.Description,
                   BusinessObjectType = reason.BusinessObjectType,
               }
               : previous;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Delegates to the shared ordered-item tagging in the base view model.
        /// </summary>
        async Task<bool> MarkItemAttentionNeeded(BillItemViewModel row)
        {
            return await TryTagOrderedItemAttentionNeeded(row);
        }

        async Task<bool> RemoveItemAttentionNeeded(BillItemViewModel row)
        {
            // The removal request needs the saved item Id, so it stops for an unsaved line.
            if (row?.Model?.Id == null)
            {
                return false;
            }

            // Removal is keyed by the BillItem business object type and the line's saved Id.
            return await _tagAttentionController.RemoveItemAttentionNeeded(BusinessObjectType.BillItem, row.Model.Id.Value, Wait);
        }

        void OpenVendorEdit()
        {
            // The vendor Id may be null here when no vendor is selected; it is passed on as it is.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, SelectedVendor?.Id);
        }

        #endregion

        /// <summary>
        /// OpenVendorList reads SelectedVendor with a null-forgiving operator and counts on this
        /// check having passed.
        /// </summary>
        bool CanOpenVendorList()
        {
            return SelectedVendor?.Id != null;
        }

        void OpenVendorList()
        {
            // The selected vendor's name is handed to the vendor list under OpenVendorListName.
            ViewParams["OpenVendorListName"] = SelectedVendor!.Name;
            _navigationExplorer.ShowVendorList();
        }

        /// <summary>
        /// Opens the linked document under its own business object type, and does nothing without a
        /// model or an Id.
        /// </summary>
        void OpenRelatedOrder(INameModel? model)
        {
            if (model is null || model.Id is null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        /// <summary>
        /// Opens the linked-expenses dialog for the selected item line as ReceivableFromHerSide. On
        /// OK, a saved line reloads its linked expenses through SearchExpenses. An unsaved line
        /// instead keeps the dialog's list on its model in CreateLinkedExpenses, to be created
        /// along with the line.
        /// </summary>
        async Task LinkExpenses()
        {
            // Ascending order on a boolean puts false first, so filled lines sort ahead of the
            // empty entry row.
            OrderItemsView.SortDescriptions.Add(new SortDescription("IsEmptyItem", ListSortDirection.Ascending));

            ViewParams["ItemId"] = SelectedOrderItem.Id;
            ViewParams["IsBillLinking"] = true;
            ViewParams["LinkedExpenseType"] = LinkedExpensesTypes.ReceivableFromHerSide;
            ViewParams["LinkedExpenses"] = SelectedOrderItem.Model.CreateLinkedExpenses;
            ViewParams["MergedItems"] = SelectedOrderItem.Model.MergedItems;

            var result = _navigationExplorer.LinkedExpensesDialog();

            if (result.Result is true)
            {
                if (SelectedOrderItem.Id.HasValue)
                {
                    await SelectedOrderItem.SearchExpenses();
                }
                else
                {
                    // The display list holds just the expense names. Two linked expenses give two
                    // names and HasLinkedExpenses true; an empty list gives false.
                    SelectedOrderItem.Model.CreateLinkedExpenses = result.GetOutputResult<List<ExpenseItemModel>>()!;
                    SelectedOrderItem.LinkedExpenses = SelectedOrderItem.Model.CreateLinkedExpenses.Select(x => x.Name).ToList();
                    SelectedOrderItem.HasLinkedExpenses = SelectedOrderItem.LinkedExpenses.Count > 0;
                }
            }
        }

        /// <summary>
        /// Same linking flow as LinkExpenses, for the selected expense line as PayableToHerSide and
        /// keyed by the expense's own Id.
        /// </summary>
        void LinkExpenceExpenses()
        {
            ViewParams["ExpenseId"] = SelectedExpence.Model.Id;
            ViewParams["LinkedExpenseType"] = LinkedExpensesTypes.PayableToHerSide;
            ViewParams["LinkedExpenses"] = SelectedExpence.Model.CreateLinkedExpenses;
            ViewParams["IsBillLinking"] = true;

            var result = _navigationExplorer.LinkedExpensesDialog();

            if (result.Result is true)
            {
                if (SelectedExpence.Model.Id.HasValue)
                {
                    SelectedExpence.SearchExpenses();
                }
                else
                {
                    // The selected expense is unsaved, so the chosen expenses stay on its model
                    // and its display fields are rebuilt from their names.
                    SelectedExpence.Model.CreateLinkedExpenses = result.GetOutputResult<List<ExpenseItemModel>>()!;
                    SelectedExpence.LinkedExpenses = SelectedExpence.Model.CreateLinkedExpenses.Select(x => x.Name).ToList();
                    SelectedExpence.HasLinkedExpenses = SelectedExpence.LinkedExpenses.Count > 0;
                }
            }
        }

        /// <summary>
        /// Linking needs a real line with an item chosen; the empty entry row never qualifies.
        /// </summary>
        bool CanItemLinkExpenses()
        {
            return SelectedOrderItem is not null &&
                   !SelectedOrderItem.IsEmptyItem &&
                   SelectedOrderItem.SelectedItem is not null;
        }

        /// <summary>
        /// An expense line can link expenses only once it is a real line with a chart of account.
        /// </summary>
        bool CanLinkExpenceExpenses()
        {
            return SelectedExpence is not null &&
                   !SelectedExpence.IsEmptyItem &&
                   SelectedExpence.ChartOfAccount is not null;
        }

        #region DueDate

        /// <summary>
        /// Without a bill date the due date is left as it is. Without a payment term the due date
        /// equals the bill date. Otherwise PaymentTermHelper works it out from the term and the
        /// bill date.
        /// </summary>
        private void UpdateDueDate()
        {
            if (BillDate is null)
            {
                return;
            }

            DueDate = PaymentTerm is null ?
                      BillDate : PaymentTermHelper.GetDueDate(PaymentTerm, (DateTime)BillDate);
        }

        #endregion

        #region Customer Sales

        /// <summary>
        /// Removing the handler before adding it means attaching the same panel again leaves one
        /// handler, so each request switches the tab once.
        /// </summary>
        public void AttachCustomerSalesPanel(BillCustomerSalesDetailedPanelViewModel panel)
        {
            if (panel is null)
            {
                return;
            }

            CustomerSalesPanel = panel;
            panel.ViewProfitAndLossRequested.Remove(OnViewProfitAndLossRequested);
            panel.ViewProfitAndLossRequested.Add(OnViewProfitAndLossRequested);
        }

        /// <summary>
        /// Needs an attached panel and a saved bill. The profit-and-loss permission and customer
        /// count come from the transaction panel's info. They fall back to false and 0 when any
        /// link in that chain is null.
        /// </summary>
        void OpenCustomerSales()
        {
            if (CustomerSalesPanel is null || Id is null)
            {
                return;
            }

            CustomerSalesPanel.CanViewProfitAndLoss = TransactionPanel?.TransactionTransactionsInfo?.Model?.CanViewProfitAndLoss ?? false;
            CustomerSalesPanel.CustomerCount = TransactionPanel?.TransactionTransactionsInfo?.Model?.InventorySourcedCustomerCount ?? 0;
            CustomerSalesPanel.Show(Id.Value);
        }

        /// <summary>
        /// The request is ignored while the profit-and-loss tab is hidden.
        /// </summary>
        private void OnViewProfitAndLossRequested(object? sender, EventArgs e)
        {
            if (!ShowProfitAndLossTab)
            {
                return;
            }

            SelectedTabMenu = BillEditTabMenu.ProfitAndLoss;
        }

        #endregion

        #region User Task

        async void AddNewUserTask()
        {
            // The new task is linked to this bill by its id and number, under the entity type the
            // bill's task lists are looked up with. On an unsaved bill the id is null.
            ViewParams["Id"] = null;
            ViewParams["InputModel"] = new OMS.Domain.Models.UserTask.UserTaskModel
            {
                TaskEntity = new NameDto { Id = Model.Id, Name = Model.Number },
                EntityType = OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.PurchaseOrders,
            };

            // The dialog result is not read, so nothing on the bill changes here.
            _navigationExplorer.ShowUserTaskEdit();
            await Task.CompletedTask;
        }

        #endregion

        /// <summary>
        /// Handles a vendor choice from the picker. The e-mail is cleared first. A null choice
        /// returns with the selection left as it is.
        /// </summary>
        async void SelectVendor(VendorListDto? value)
        {
            VendorEmail = null;

            if (value is null)
            {
                VendorEmail = null;
                return;
            }

            // A different vendor, or a first one, resets the payment term and sets both dates to
            // the current UTC time before the new vendor's e-mail is taken.
            if (SelectedVendor?.Id != value.Id || SelectedVendor is null)
            {
                PaymentTerm = null;
                // The chained assignment gives BillDate and DueDate the same timestamp.
                DueDate = BillDate = DateTime.UtcNow;

                // The vendor's e-mail is taken before SelectedVendor changes, so the selection may
                // still hold the previous vendor while this runs.
                VendorEmail = value.Email;
                await Task.CompletedTask;
            }

            if (SelectedVendor != value)
            {
                // SetProperty is given both SelectedVendor and Model.Vendor, so the choice reaches
                // the model as well as the picker.
                SetProperty(() => SelectedVendor, () => Model.Vendor, Model, value);
            }

            // Runs for a new or re-selected vendor alike. Choosing the same vendor again keeps the
            // dates, re-applies its term and recomputes the due date from the current bill date.
            if (value.PaymentTerm is not null)
            {
                PaymentTerm = value.PaymentTerm;
                UpdateDueDate();
            }
        }

        async void LostFocusVendorEmail()
        {
            // Only an e-mail typed in on a saved bill is stored when the email box loses focus; an
            // unsaved bill keeps it until the bill itself is saved.
            if (Model.Id is null || string.IsNullOrWhiteSpace(VendorEmail))
            {
                return;
            }
            await _billService.UpdateVendorEmail(Model.Id.Value, VendorEmail);
        }

        #region Orders

        bool CanDeleteExpenses()
        {
            // The empty entry row cannot be deleted.
            return SelectedExpence is not null && !SelectedExpence.IsEmptyItem;
        }

        /// <summary>
        /// After the line is removed, totals and counts are recomputed from the remaining lines and
        /// the landed-cost flag on the model is cleared.
        /// </summary>
        void DeleteExpenses()
        {
            Expences.Remove(SelectedExpence);
            UpdateTotal();
            UpdateCounts();
            Model.LandedCostNotFullyApplied = false;
        }

        #endregion

        #region Update Value

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // The search text is turned into a name filter for the warehouse service; paging
            // follows the same Skip rule.
            var warehouses = await _warehouseService.Search(filter.GetNameFilter());

            if (filter.Skip == 0)
            {
                // The collection expression builds a fresh collection from the page, replacing the
                // old list.
                Warehouses = [.. warehouses];
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            return warehouses.Count > 0;
        }

        /// <summary>
        /// A confirmed warehouse becomes the bill's Warehouse directly; it is not added to
        /// Warehouses.
        /// </summary>
        void AddNewWarehouse(string? name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            var outputResult = _navigationExplorer.ShowWarehouseEdit();

            if (outputResult.Result is true && outputResult.HasOutputResult<WarehouseDto>())
            {
                Warehouse = outputResult.GetOutputResult<WarehouseDto>()!;
            }
        }

        async Task<bool> SearchPaymentTermsByName(SearchFilterModel filter)
        {
            // The picker filter goes to the payment term service as it is.
            var paymentTerms = await _paymentTermService.Search(filter);

            if (filter.Skip == 0)
            {
                PaymentTerms = [.. paymentTerms];
            }
            else
            {
                PaymentTerms.AddRange(paymentTerms);
            }

            return paymentTerms.Count > 0;
        }

        #endregion

        #region Currency

        /// <summary>
        /// Builds the currency rows from the item lines plus the non-empty expense lines. The total
        /// is set before Show opens the view.
        /// </summary>
        void ShowCurrency()
        {
            var items = GetItems().Select(x => _orderCurrencyItemMapper.Map(x, false)).ToList();
            items.AddRange(Expences.Where(x => !x.IsEmptyItem)
                .Select(x => _orderCurrencyItemMapper.Map(x.Model)));

            OrderCurrencyViewModel.Total = Total;
            OrderCurrencyViewModel.Show(items);
        }

        /// <summary>
        /// The three print commands map to PrintReportInternal flags: plain print sets neither,
        /// quick print sets quickPrint, and currency print sets printCurrency.
        /// </summary>
        private async Task<bool> PrintReport(BaseChildControl window)
        {
            return await PrintReportInternal(window);
        }

        private async Task<bool> QuickPrintReport(BaseChildControl window)
        {
            return await PrintReportInternal(window, true);
        }

        private async Task<bool> PrintCurrencyReport(BaseChildControl window)
        {
            return await PrintReportInternal(window, false, true);
        }

        /// <summary>
        /// Checks run in order. A failed validation stops before any save prompt, and a refused or
        /// failed quick save also returns false. Then the print service is asked to print.
        /// </summary>
        private async Task<bool> PrintReportInternal(BaseChildControl window, bool quickPrint = false, bool printCurrency = false)
        {
            // The Printing source is passed to the quick save, and quickPrint travels as the
            // QuickSave flag of the report parameters.
            if (!ValidatePrintReport() || !await CheckChangedAndQuickSave(null, CheckChangedSource.Printing))
            {
                return false;
            }

            return await _billPrintService.TryPrintReport(GetReportParamModel(printCurrency, quickPrint));
        }

        private async Task<bool> EmailReport(BaseChildControl window)
        {
            // Same checks as printing, with the Emailing source; the report uses the bill's own
            // currency and is not quick.
            if (!ValidatePrintReport() || !await CheckChangedAndQuickSave(null, CheckChangedSource.Emailing))
            {
                return false;
            }

            // The print service saves the report and opens the e-mail with it attached.
            return await _billPrintService.EmailReport(GetReportParamModel());
        }

        /// <summary>
        /// The report parameters for this bill: the model with its saved line order, in the
        /// bill's own currency unless printCurrency is set.
        /// </summary>
        private BaseOrderReportParam<BillModel, BillItemModel> GetReportParamModel(bool printCurrency = false, bool quickSave = false)
        {
            // GetItems supplies the lines in their saved order, as the summary above states.
            return new BaseOrderReportParam<BillModel, BillItemModel>
            {
                Model = Model,
                Items = GetItems(),
                PrintCurrency = printCurrency,
                QuickSave = quickSave
            };
        }

        /// <summary>
        /// A report needs a vendor and at least one line; otherwise the user is told why nothing
        /// is printed.
        /// </summary>
        private bool ValidatePrintReport()
        {
            if (SelectedVendor == null)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.VendorFieldIsRequired, MessageType.Warning);
                return false;
            }

            // All is true on an empty collection, so a bill with no rows fails as well. One empty
            // item row with no expenses is rejected, while a single real item or expense passes.
            if (OrderItems.All(x => x.IsEmptyItem) && Expences.All(x => x.IsEmptyItem))
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_atleastOneItemMustBeAddedErrorMessage, MessageType.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The save commands map flags like the print commands: plain, quick save, and currency.
        /// </summary>
        private async Task<bool> SaveReport(BaseChildControl window)
        {
            return await SaveReportInternal();
        }

        private async Task<bool> QuickSaveReport(BaseChildControl window)
        {
            return await SaveReportInternal(true);
        }

        private async Task<bool> SaveCurrencyReport(BaseChildControl window)
        {
            return await SaveReportInternal(false, true);
        }

        /// <summary>
        /// Unlike printing, saving skips ValidatePrintReport and checks only unsaved changes, under
        /// the Printing source.
        /// </summary>
        private async Task<bool> SaveReportInternal(bool quickSave = false, bool printCurrency = false)
        {
            if (!await CheckChangedAndQuickSave(null, CheckChangedSource.Printing))
            {
                return false;
            }

            // Forget starts the save without waiting for it, so true means the save was started,
            // not that the file was written.
            _billPrintService.SaveReport(GetReportParamModel(printCurrency, quickSave)).Forget();

            return true;
        }

        private void ApplyAmount(ApplyAmountActionParam param)
        {
            // The first line whose InternalUniqueId matches gets the amount; with no match nothing
            // changes.
            var item = OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == param.UniqueNumber);
            if (item is not null)
            {
                item.Amount = param.Amount;
            }
        }

        #endregion

        /// <summary>
        /// After a 50 ms delay both views are refreshed on the synchronization context captured at
        /// the call. It must therefore be called from a thread that has one, such as the UI thread,
        /// or FromCurrentSynchronizationContext throws.
        /// </summary>
        private async void RefreshView()
        {
            await Task.Delay(50).ContinueWith(_ =>
            {
                OrderItemsView.Refresh();
                ExpensesView.Refresh();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
