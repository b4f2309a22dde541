/*
 * Loads, lays out and saves the bill editor's data. RefreshDataInternal reloads the bill through
 * the init manager behind a wait indicator, and InitColumnPicker sets up the item grid columns,
 * whose visibility follows company flags and form builder settings. SaveInternal maps custom data,
 * the flattened and re-indexed lines from GetItems and the non-empty expenses onto the request,
 * then calls either a plain save or save-and-approve on the bill service. After a successful save
 * it may open the landed cost window and then closes the editor. Vendor search fills Vendors page
 * by page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Printing;
using MoreLinq.Extensions;
using OMS.Core.Base.Events;
using OMS.Core.Base.Security;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Bill;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Reports;
using OMS.Reports.Bill;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.Shared.Common.Models;
using OMS.Domain.Models.Item;
using OMS.ViewModels.Bill.Edit.Managers;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared;
using OMS.Quoting.Models;
using OMS.Reports.Client;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Item;
using DevExpress.Xpf.Layout.Core;

namespace OMS.ViewModels.Bill.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>, ISyncEntityViewModel,
        IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
    {
        /// <summary>
        /// Only a real, non-empty line that allows deletion itself qualifies; group footer and
        /// sub-item lines are refused even if their own CanDelete would allow it.
        /// </summary>
        private bool CanDelete()
        {
            return SelectedOrderItem != null && !SelectedOrderItem.IsEmptyItem && SelectedOrderItem is not BillGroupFooterItemViewModel &&
                   SelectedOrderItem is not BillGroupSubItemViewModel &&
                   SelectedOrderItem.CanDelete();
        }

        /// <summary>
        /// Null when no line is selected or the selected line has no item.
        /// </summary>
        protected override long? GetSelectedItemId()
        {
            return SelectedOrderItem?.SelectedItem?.Id;
        }

        /// <summary>
        /// IsInitialized is false while Init runs and is set back only if Init and the inline
        /// assignment step finish; if either throws it stays false, though finally still clears the
        /// wait indicator.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            try
            {
                Wait();
                IsInitialized = false;

                await _billInitManager.Init(this, Id);

                // Runs after Init, so it works on the bill data just loaded.
                PopulateInlineAssignmentSelections();

                IsInitialized = true;
                ColumnSelector.Refresh();
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Nothing is refreshed while the price history panel is hidden; the ids may be null when
        /// no line, item, vendor or unit is selected.
        /// </summary>
        protected override void SelectedItemChanged()
        {
            if (PriceHistoryDetailedPanelViewModel.IsVisiblePanel)
            {
                var inputParams = new VendorPriceHistoryPanelInputParams()
                {
                    ItemId = SelectedOrderItem?.SelectedItem?.Id,
                    VendorId = SelectedVendor?.Id,
                    UnitOfMeasureId = SelectedOrderItem?.SelectedUnitOfMeasure?.Id
                };
                PriceHistoryDetailedPanelViewModel.Refresh(inputParams);
            }
        }

        /// <summary>
        /// Each column gets a name, default visibility, an optional predicate deciding whether it
        /// may be shown and an optional display-name source, passed as delegates rather than
        /// current values; the list is stored under the "BillEditItems" key.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>()
            {
                CreateColumn("Line #", true),
                CreateColumn("Area", true, () => ShowArea, () => AreaDictionaryName),
                CreateColumn("Item Quick View", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.BASIC_INFO_ITEM_QUICK_VIEW)),
                CreateColumn("Description", true),
                CreateColumn("Brand", true, ShowBrandColumn),
                CreateColumn("Category", true, ShowCategoryColumn),
                CreateColumn("Return Qty", true, ShowReturnedQtyColumn),
                CreateColumn("UOM", true, ShowUomColumn),
                CreateColumn("Qty on PO", true, ShowQtyOnPoColumn),
                CreateColumn("Qty Per Carton", true, ShowUnitPerCaseColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.UnitsPerCase.DisplayName),
                CreateColumn("Num. of Cartons", true, ShowNumOfCasesColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfCases.DisplayName),
                CreateColumn("Carton Per Pallet", true, ShowCasePerPalletColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.CasePerPallet.DisplayName),
                CreateColumn("Num. of Pallets", true, ShowNumOfPalletsColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfPallets.DisplayName),
                CreateColumn("CBM", true, ShowPalletsColumns),
                CreateColumn("Original Cost", true),
                CreateColumn("Customer", true),
                CreateColumn("Class", true, () => ShowDynamicDictionaryClass, () => ClassDictionaryName),
                CreateColumn("Billable", true),
                CreateColumn("PO #", true),
                CreateColumn("Expenses", true),
                CreateColumn("Task", true),
            };
            return await ColumnSelector.Init(columns, "BillEditItems");

            // Resolves a fresh column instance from the container on every call, so each entry in
            // the list is its own object.
            static ColumnSelectorItemViewModel CreateColumn(string name, bool isVisible, Func<bool> canShow = null, Func<string> displayName = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, isVisible, canShow, displayName);
                return column;
            }
        }

        private bool ShowBrandColumn() => UseBrands;

        private bool ShowCategoryColumn() => UseCategories;

        /// <summary>
        /// This and the next three column checks show a carton field only when cartons are in use
        /// and that field's form builder display options include Bill; a null anywhere in the
        /// settings chain gives false.
        /// </summary>
        private bool ShowUnitPerCaseColumn() => UseCartons & (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Bill) ?? false);

        private bool ShowNumOfCasesColumn() => UseCartons & (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Bill) ?? false);

        private bool ShowCasePerPalletColumn() => UseCartons & (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Bill) ?? false);

        private bool ShowNumOfPalletsColumn() => UseCartons & (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Bill) ?? false);

        /// <summary>
        /// The CBM column needs both cartons and pallets enabled.
        /// </summary>
        private bool ShowPalletsColumns() => UseCartons && UsePallets;

        private bool ShowUomColumn() => HasUom;

        private bool ShowQtyOnPoColumn() => HasPosQty;

        /// <summary>
        /// Plain save without approval, reason or removal of linked freight items; the landed cost
        /// window cannot open because approve is false, and the editor still closes since skipClose
        /// keeps its default.
        /// </summary>
        private Task<bool> SaveDraft(BaseChildControl window)
        {
            return SaveInternal(window, false, false, null, false, false);
        }

        /// <summary>
        /// Prints the allocation groups carried in the event data.
        /// </summary>
        private async void PrintOrderAllocationInfo(object sender, GenericEventArgs<IList<OrderAllocationInfoGroupDto>> groups)
        {
            await _reportsPrintService.PrintOrderAllocationItemGroupInfoReport(groups.EventData);
        }

        /// <summary>
        /// Builds the list sent to the server in grid order, skipping empty rows. A group line is
        /// added once, carrying its children's models in ChildItems, with custom data mapped onto
        /// each child and the group. Footer and sub-item lines are left out; other lines are added
        /// with their custom data mapped.
        /// </summary>
        private IList<BillItemModel> GetItems()
        {
            var original = new List<BillItemModel>();

            foreach (var item in OrderItems.Where(x => !x.IsEmptyItem))
            {
                if (item is BillGroupItemViewModel bgi)
                {
                    var childItems = new List<BillItemModel>();
                    foreach (var child in bgi.GroupItems)
                    {
                        var childModel = child.Model;
                        CustomOrderDataManager.MapCustomOrderDataToModel(childModel, child);
                        childItems.Add(childModel);
                    }
                    bgi.Model.ChildItems = childItems;
                    CustomOrderDataManager.MapCustomOrderDataToModel(bgi.Model, bgi);
                    original.Add(bgi.Model);
                    continue;
                }
                // Group lines are handled first, so only footer and sub-item lines reach this
                // skip.
                if (item is BillGroupFooterItemViewModel || item is BillGroupSubItemViewModel) continue;

                CustomOrderDataManager.MapCustomOrderDataToModel(item.Model, item);
                original.Add(item.Model);
            }
            // Indexes are assigned after the whole list is built so that child lines are numbered
            // too.
            AssignIndexes(original);

            return original;
        }

        /// <summary>
        /// Numbers each line, then its children, from one running counter. Example: A with children
        /// a1 and a2, then B, gives A=0, a1=1, a2=2, B=3.
        /// </summary>
        private void AssignIndexes(List<BillItemModel> target)
        {
            var idx = 0;
            foreach (var item in target)
            {
                item.Index = idx;
                idx++;
                if (item.ChildItems != null && item.ChildItems.Any())
                {
                    item.ChildItems.ForEach(s =>
                    {
                        s.Index = idx;
                        idx++;
                    });
                }
            }
        }

        /// <summary>
        /// Adds the amounts of non-empty inventory and OWN_COST_VS_LANDED lines that have an amount
        /// to expenses with an amount that are not auto-applied to landed cost. Example: lines of
        /// 100 and 50 plus a manual expense of 20 give 170; a zero result means no freight balance
        /// is left to assign.
        /// </summary>
        private decimal GetCurrentFullLandedCostValidateAmount()
        {
            var itemsValues = OrderItems.Where(x => !x.IsEmptyItem && (x.Model.ItemType == ItemType.InventoryItem || x.Model.ItemType == ItemType.OWN_COST_VS_LANDED) && x.Amount.HasValue).Sum(x => x.Amount!.Value);
            var freightValues = Expences.Where(x => x.Amount.HasValue && !x.AutoApplyLandedCost).Sum(x => x.Amount!.Value);
            return itemsValues + freightValues;
        }

        /// <summary>
        /// Settings are read first because both the vendor-item prompt and the landed cost step
        /// depend on them. The own-cost question is asked only when the bill is editable, approval
        /// is requested and the action manager is not ignored.
        /// </summary>
        private async Task<bool> SaveInternal(BaseChildControl window, bool approve, bool ignoreActionManager, string reason, bool deleteLinkedFreightItems, 
            bool skipOpenLandedCost = false, ActionsManagerNextActionOutput outputAction = ActionsManagerNextActionOutput.None, bool skipClose = false)
        {
            var settings = await _companySettingsProvider.Get();

            if (!IsReadOnly && !ignoreActionManager && approve)
            {
                await AskUpdateOwnCostInventories();
            }

            // Asks to assign the items to the vendor only when a vendor is selected and the
            // company setting allows the prompt; the answer travels with the saved bill.
            var linkItemsToVendor = SelectedVendor?.Id != null && CheckAssignVendorItems(settings);

            BillSaveResult result;
            // The wait indicator starts only after the prompts above, so they are not covered by
            // it.
            Wait(true);
            try
            {
                // Items and custom data are mapped on the model before it is sent; the empty entry
                // row of the expense grid is not saved.
                Model.CustomDictionaries = CustomDictionaries?.Select(x => x.Model).ToList();
                Model.CustomFields = CustomFields?.Select(x => x.Model).ToList();
                Model.BillJournalEntryItems = BillJournalEntryItemViewModels?.Select(x => x.Model).ToList();
                var items = GetItems();
                var expenses = Expences.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();

                if (approve)
                {
                    var response = await _billService.SaveAndApprove(Model, items, expenses, reason, linkItemsToVendor, HasUnlinkedLandedCost);
                    // A null response leaves result null, which ends the save with false below.
                    result = response?.Model;

                    // The approval may ask for a follow-up, such as opening the resulting ship order.
                    if (response?.ResponseAction != null)
                    {
                        _responseActionsProvider.Invoke(response.ResponseAction);
                    }
                }
                else
                {
                    result = await _billService.Save(Model, items, expenses, reason, linkItemsToVendor, HasUnlinkedLandedCost);
                }
            }
            finally
            {
                Wait(false);
            }

            // On failure the model keeps its old id and number, and the editor stays open.
            if (result?.Id == null)
            {
                return false;
            }

            // The server's id and number are copied back so the model in the open editor matches
            // the stored bill.
            Model.Id = result.Id;
            Model.Number = result.Number;

            // After approval, the landed cost entry may open. If there is no unassigned balance,
            // the user is asked first, and Cancel leaves it closed.
            if (!skipOpenLandedCost && approve && settings.AskToOpenLandedEntryAfterInventoryAdj)
            {
                // The amount is computed from the current grid and expenses, not from the server
                // result.
                var hasNotAssignedFreightBalance = GetCurrentFullLandedCostValidateAmount() != 0m;
                if (hasNotAssignedFreightBalance
                    || _messageDialog.Show(Dictionary.m_noFreightEntered, MessageType.Question, MessageBoxButton.OKCancel) != MessageBoxResult.Cancel)
                {
                    OpenLandedCostWindow(window);
                }
            }

            // Passing skipClose keeps the editor open after a successful save.
            if (!skipClose)
            {
                _navigationExplorer.CloseOwnerByViewModel(this);
            }

            // Returns true only when the server stored the bill.
            return true;
        }

        /// <summary>
        /// Returns false without prompting when the company setting is off; otherwise true only on
        /// Yes.
        /// </summary>
        private bool CheckAssignVendorItems(CompanySettingsDto settings)
        {
            if (!settings.ShowMessageToLinkItemsToVendor) return false;

            var result = _messageDialog.Show(Dictionary.m_youWantToAssignItemsToVendor, MessageType.Question, MessageBoxButton.YesNo);

            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Prompts only if some line has a non-zero model id and is an inventory item or a service;
        /// returns true only on OK and false without prompting otherwise.
        /// </summary>
        private async Task<bool> AskUpdateOwnCostInventories()
        {
            if (OrderItems.Any(x => x.Model.Id != 0 && x.Model.ItemType is ItemType.InventoryItem or ItemType.Service))
            {
                var result = _messageDialog.Show(Dictionary.m_wantToUpdateOwnCost, MessageType.Question, MessageBoxButton.OKCancel);
                return result == MessageBoxResult.OK;
            }

            return false;
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // The search is limited to vendors of the freight company type.
            var rets = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), vendorTypeId: FreightCompanyVendorTypeId));

            // A skip of zero means a new search, so the list is replaced; later pages are
            // appended.
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(rets);
            }
            else
            {
                Vendors.AddRange(rets);
            }

            // True when this page returned at least one vendor.
            return rets.Any();
        }
    }
}
