/*
 * Prepares the landed cost screen once it opens. It reads the input document ids from the view
 * parameters, starts the detail panels, and uses company settings to choose the split modes and
 * allowed item types. It then loads the source orders for those ids and pads both the source grid
 * and the target grid with blank placeholder rows up to EmptyItemsCount. Column pickers are set up
 * last, after both grids have their final collections.
 */
namespace OMS.ViewModels.LandedCost
{
    #region Using Directives


    using Microsoft.VisualStudio.Threading;

    using OMS.Models.Shared.LandedCost;
    using OMS.Models.Shared.Settings;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Enums.Bill;
    using OMS.Shared.Common.Enums.Item;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Locators;
    using OMS.ViewModels.LandedCost.AddFromItem;
    using OMS.ViewModels.LandedCost.AddToItem;
    using OMS.ViewModels.LandedCost.AddToItem.Base;
    using OMS.ViewModels.LandedCost.Managers;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;
    using OMS.Utils;

    #endregion

    /// <summary>
    /// <see cref="LandedCostMainViewModel"/> Class.
    /// </summary>
    public partial class LandedCostMainViewModel : BaseViewModel
    {
        #region Methods

        #region Public

        #region Init

        /// <summary>
        /// The result comes from TryPreInit; the base result is ignored. Since TryPreInit only ever
        /// returns true, a failure shows up as an exception, not as false.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            return await TryPreInit();
        }

        /// <summary>
        /// Reads the input documents (bills, vendor credits, sales, invoices) from the view
        /// parameters; the rest of the set-up starts from them.
        /// </summary>
        private Task PreInit()
        {
            // Must run first: the Input*Ids lists read later in TryPreInit are filled here.
            InitViewParamsInternal();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Method to do inits
        /// </summary>
        public async Task<bool> TryPreInit()
        {
            await this.PreInit();

            // Forget starts each panel's Initialize without awaiting it, so the panels load
            // alongside the rest of this method, and their errors are not seen here.
            this.LandedCostAddBillDetailedPanelViewModel.Initialize().Forget();
            this.LandedCostAddVendorCreditDetailedPanelViewModel.Initialize().Forget();
            this.LandedCostAddSaleDetailedPanelViewModel.Initialize().Forget();
            this.LandedCostAddInvoiceDetailedPanelViewModel.Initialize().Forget();
            this.PurchaseOrderItemsListDetailedPanelViewModel.Initialize().Forget();
            this.BillItemsListDetailedPanelViewModel.Initialize().Forget();
            this.SaleOrderItemsListDetailedPanelViewModel.Initialize().Forget();
            this.InvoiceItemsListDetailedPanelViewModel.Initialize().Forget();
            this.WorkOrdersListDetailedPanelViewModel.Initialize().Forget();
            this.ContainerLoadOrderItemsListDetailedPanelViewModel.Initialize().Forget();
            this.ShipOrderItemsListDetailedPanelViewModel.Initialize().Forget();
            this.ProductionRequestsListDetailedPanelViewModel.Initialize().Forget();

            this.LandedCostAllocatedValidToAllItems = true;

            this.AppliedItemLinkedToHimSelf = false;

            // These settings control three later choices: whether CBM is offered, whether Tariff
            // and Duty are offered, and which item types bill items are filtered by.
            var companySettings = await this._companySettingsProvider.Get();
            this.CanApplyCbm = companySettings.UsePackaging;
            this.CanApplyToNonInventoryAndServiceItems = companySettings.AllowApplyLandedCostToNonInventoryOrServiceItems;
            // Qty, Amount and ByWeight are always available; the settings can only add to this
            // list.
            this.SplitModeTypes = new List<LandedCostSplitModeType>
                                      {
                                          LandedCostSplitModeType.Qty,
                                          LandedCostSplitModeType.Amount,
                                          LandedCostSplitModeType.ByWeight
                                      };
            if (this.CanApplyCbm)
            {
                this.SplitModeTypes.Add(LandedCostSplitModeType.CBM);
            }

            if (companySettings.VendorUseDutyAndTariffs)
            {
                this.SplitModeTypes.Add(LandedCostSplitModeType.Tariff);
                this.SplitModeTypes.Add(LandedCostSplitModeType.Duty);
            }

            // Count is read from this new empty collection, so the loop below starts at 0 and
            // builds exactly EmptyItemsCount blank target rows.
            this.LandedCostOrderItems = new ObservableRangeCollection<LandedCostAddToOrderItemBaseViewModel>();

            var emptyItems = new List<LandedCostAddToOrderItemBaseViewModel>();

            for (var j = this.LandedCostOrderItems.Count; j < EmptyItemsCount; j++)
            {
                var emptyItemInstance = DependencyLocatorBase.DependencyContainer
                    .Resolve<LandedCostAddToOrderItemBaseViewModel>();
                emptyItemInstance.ParentViewModel = this;
                emptyItemInstance.IsEmptyItem = true;
                // Each placeholder is awaited one at a time, after ParentViewModel and IsEmptyItem
                // are set, so it initializes already knowing it is a blank row.
                await emptyItemInstance.Initialize();

                emptyItems.Add(emptyItemInstance);
            }

            // The grid gets one new collection holding every row, instead of rows being added one
            // at a time to a bound collection.
            this.LandedCostOrderItems = new ObservableRangeCollection<LandedCostAddToOrderItemBaseViewModel>(emptyItems);

            this.AddLandedCostFromItems = new ObservableRangeCollection<LandedCostAddFromOrderItemViewModel>();

            var emptyInputItemsList = new List<LandedCostAddFromOrderItemViewModel>();

            // Add the bills given as input as source orders.

            if (this.InputBillIds != null && this.InputBillIds.Count > 0)
            {
                // The four input kinds are loaded in a fixed order: bills, vendor credits, sales,
                // then invoices. That order is the order of the source rows. A null or empty id
                // list skips its load.
                var billLandedCostVendorFlowTargetItems = await this._landedCostService
                                                              .LoadLandedCostBillOrders(this.InputBillIds)
                                                              .ShowLoading(this.Wait);

                emptyInputItemsList.AddRange(this.InitSourceOrders(billLandedCostVendorFlowTargetItems));

                // Gives InventoryItem and AssemblyItem, plus Service and NonInventoryItem when the
                // company setting allows them.
                var itemTypes = this._landedCostManager
                                    .GetVendorFlowTargetItemTypes(this.CanApplyToNonInventoryAndServiceItems);
                var billsFilterModel = this._inputModel;

#pragma warning disable

                // Bills are the only input whose line items are also loaded, filtered to the item
                // types above, and stored on the input model's BillItems.
                billsFilterModel.BillItems =
                    (await this._billService.LoadItemsByBillIds(this.InputBillIds, itemTypes, true))
                    .ToList();

#pragma warning restore
                billsFilterModel = null;
            }

            if (this.InputCreditIds != null && this.InputCreditIds.Count > 0)
            {
                var billLandedCostVendorFlowTargetItems = await this._landedCostService
                                                              .LoadLandedCostVendorCreditOrders(
                                                                  this.InputCreditIds)
                                                              .ShowLoading(this.Wait);

                emptyInputItemsList.AddRange(this.InitSourceOrders(billLandedCostVendorFlowTargetItems));
            }

            if (this.InputSaleOrderIds != null && this.InputSaleOrderIds.Count > 0)
            {
                var saleLandedCostVendorFlowTargetItemDtos = await this._landedCostService
                                                                 .LoadLandedCostSaleOrders(this.InputSaleOrderIds)
                                                                 .ShowLoading(this.Wait);

                emptyInputItemsList.AddRange(this.InitSourceOrders(saleLandedCostVendorFlowTargetItemDtos));
            }

            if (this.InputInvoiceIds != null && this.InputInvoiceIds.Count > 0)
            {
                var invoiceLandedCostVendorFlowTargetItemDtos = await this._landedCostService
                                                                    .LoadLandedCostInvoiceOrders(
                                                                        this.InputInvoiceIds)
                                                                    .ShowLoading(this.Wait);

                emptyInputItemsList.AddRange(this.InitSourceOrders(invoiceLandedCostVendorFlowTargetItemDtos));
            }

            // Checked before placeholders are appended, so only loaded source orders count: one
            // order with a memo is enough to make this true.
            this.HasMemo = emptyInputItemsList.Any(x => !string.IsNullOrEmpty(x.Memo));
            // Refreshed right after HasMemo is set and before the item and column set-up that
            // follows.
            this.ColumnSelector.Refresh();

            await this.InitItems();
            // Pads the source grid up to EmptyItemsCount. For example, with 3 loaded orders and a
            // count of 10, seven blanks are added. If the loaded orders already reach or pass the
            // count, no blanks are added.
            for (var j = emptyInputItemsList.Count; j < EmptyItemsCount; j++)
            {
                var emptyItemInstance = DependencyLocatorBase.DependencyContainer
                    .Resolve<LandedCostAddFromOrderItemViewModel>();
                emptyItemInstance.ParentViewModel = this;
                emptyItemInstance.IsEmptyItem = true;
                await emptyItemInstance.Initialize();

                emptyInputItemsList.Add(emptyItemInstance);
            }

            // Loaded orders come first in the list and the blanks follow, so the blank rows always
            // sit at the end.
            this.AddLandedCostFromItems = new ObservableRangeCollection<LandedCostAddFromOrderItemViewModel>(
                emptyInputItemsList);

            // Both pickers run after the two grid collections have been replaced.
            await this.InitColumnPicker();

            await this.InitColumnPickerForItems();

            // Reached only if every awaited step above finished without throwing.
            return true;
        }

        #endregion

        #endregion

        #endregion
    }
}
