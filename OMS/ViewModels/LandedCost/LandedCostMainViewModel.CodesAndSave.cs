/*
 * Part of the landed cost screen's view model, covering four jobs. It copies a duty or tariff code
 * chosen on one row to the other selected rows, and re-splits the allocated amount across rows by
 * their tariff or duty amounts. It builds and sends the save request, then either clears the
 * screen or reloads both sides. It also exposes the commands, detail panels and column picker. The
 * split and save code relies on shared state set elsewhere in the class: AppliedFromOrderItem,
 * AppliedSplitModeType and AppliedToAllocateAmount.
 */
using System.Windows;
using MireDex.Client.Commands;
using OMS.Domain.Models.LandedCost;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Models.Shared.LandedCost;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.LandedCost.AddFromItem;
using OMS.ViewModels.LandedCost.AddToItem;
using OMS.ViewModels.LandedCost.AddToItem.Base;
using OMS.ViewModels.LandedCost.AddToItem.Enums;
using OMS.ViewModels.LandedCost.DetailedPanels.AddBill;
using OMS.ViewModels.LandedCost.DetailedPanels.Invoice;
using OMS.ViewModels.LandedCost.DetailedPanels.SaleOrder;
using OMS.ViewModels.LandedCost.DetailedPanels.VendorCredit;

namespace OMS.ViewModels.LandedCost
{
    public partial class LandedCostMainViewModel : BaseViewModel
    {
        #region Code Helper Methods

        /// <summary>
        /// Collects the (OrderItemType, OrderItemId) keys of selected, non-empty header rows and
        /// TCodeItem rows, leaving out vendor credit and invoice expense items. A code row
        /// therefore counts as selected when its own row or another row with the same key is
        /// ticked. If the source row's key is not in that set, nothing is returned. Otherwise the
        /// result is every other non-empty TCodeItem whose key is in the set.
        /// </summary>
        private IList<TCodeItem> GetOtherSelectedCodeItems<TCodeItem>(TCodeItem sourceItem) where TCodeItem : LandedCostAddToOrderItemBaseViewModel
        {
            var selectedOrderItems = LandedCostOrderItems
                .Where(x => x.Selected &&
                            !x.IsEmptyItem &&
                            (x is LandedCostAddToOrderHeaderItemViewModel || x is TCodeItem))
                .Where(x => x.Model.OrderItemType != BusinessObjectType.VendorCreditExpenseItem &&
                            x.Model.OrderItemType != BusinessObjectType.InvoiceExpenseItem)
                .Select(x => (x.Model.OrderItemType, x.Model.OrderItemId))
                .ToHashSet();

            // if item that we are changing is not selected, we shouldn't add other code items
            // so next check would return empty list if current item is not selected
            if (!selectedOrderItems.Contains((sourceItem.Model.OrderItemType, sourceItem.Model.OrderItemId)))
            {
                // An empty list rather than null lets callers iterate the result without a check.
                return new List<TCodeItem>();
            }

            return LandedCostOrderItems
                .OfType<TCodeItem>()
                .Where(x => !x.IsEmptyItem && x != sourceItem)
                .Where(x => selectedOrderItems.Contains((x.Model.OrderItemType, x.Model.OrderItemId)))
                .ToList();
        }

        private IList<TCodeItem> ChooseItemsToReceiveCode<TCodeItem>(
            IList<TCodeItem> otherItems,
            DutyListItemDto code,
            Func<TCodeItem, DutyListItemDto> getCode)
        {
            // A cleared code (null) is never copied to other rows.
            if (code == null)
            {
                return new List<TCodeItem>();
            }

            // Despite the variable's name, this holds the rows that have no code yet. Rows already
            // holding a code with the same Id fall into neither list, so they are left untouched.
            var sameCodeItems = otherItems.Where(x => getCode(x) == null).ToList();
            var differentCodeItems = otherItems.Where(x => getCode(x) != null && getCode(x)!.Id != code.Id).ToList();

            // With nothing to overwrite, uncoded rows get the code without asking the user.
            if (differentCodeItems.Count == 0)
            {
                return sameCodeItems;
            }

            // Example: of 5 other rows, 2 have no code, 1 has this code and 2 have another code.
            // The question then shows 4 as the total and 2 as the rows that differ.
            var question = string.Format(
                OMS.Resources.Dictionary.m_LandedCostApplyCodeToSelectedItemsQuestion,
                code.Name,
                sameCodeItems.Count + differentCodeItems.Count,
                differentCodeItems.Count);

            var dialogResult = _messageDialog.Show(
                question,
                MessageType.Question,
                MessageBoxButton.YesNo,
                null);

            // Continuing the example, Yes returns all 4 rows, overwriting the 2 differing codes.
            // Any other answer returns only the 2 uncoded rows.
            return dialogResult != MessageBoxResult.Yes
                ? sameCodeItems
                : sameCodeItems.Concat(differentCodeItems).ToList();
        }

        private void ReapplySplitModeAfterCodeChange(LandedCostSplitModeType splitModeType)
        {
            // Nothing is redistributed unless the changed code belongs to the split mode currently
            // applied and a source item has been applied.
            if (AppliedSplitModeType != splitModeType || AppliedFromOrderItem == null)
            {
                return;
            }

            var splitModeItems = GetSplitModeItems(splitModeType);
            var selectedItems = splitModeItems.Where(x => x.Selected).ToList();
            // With no selected rows of this kind, existing LandedCost values are left as they are.
            if (selectedItems.Count == 0)
            {
                return;
            }

            ApplySplitToItems(selectedItems);
        }

        private IList<LandedCostAddToOrderItemBaseViewModel> GetSplitModeItems(LandedCostSplitModeType splitModeType)
        {
            // Tariff and Duty modes work on their code rows; every other mode works on header
            // order rows.
            var itemType = splitModeType switch
            {
                LandedCostSplitModeType.Tariff => LandedCostAddToOrderItemType.TariffItem,
                LandedCostSplitModeType.Duty => LandedCostAddToOrderItemType.DutyItem,
                _ => LandedCostAddToOrderItemType.HeaderOrderItem
            };

            return LandedCostOrderItems
                .Where(x => !x.IsEmptyItem && x.LandedCostAddToOrderItemType == itemType)
                .ToList();
        }

        private void ApplySplitToItems(IList<LandedCostAddToOrderItemBaseViewModel> selectedItems)
        {
            switch (AppliedSplitModeType)
            {
                case LandedCostSplitModeType.Tariff:
                    // Tariff mode weights each row by its TariffAmount, and Duty mode by its
                    // DutyAmount.
                    SplitAmountByWeight(
                        selectedItems.Cast<LandedCostAddToOrderTariffItemViewModel>().ToList(),
                        x => x.TariffAmount);
                    break;
                case LandedCostSplitModeType.Duty:
                    SplitAmountByWeight(
                        selectedItems.Cast<LandedCostAddToOrderDutyItemViewModel>().ToList(),
                        x => x.DutyAmount);
                    break;
                default:
                    ApplyGeneralSplitMode(selectedItems);
                    break;
            }

            // Revalidation and RaiseCanExecuteChanged run after every split, so the save command's
            // availability follows the new amounts.
            ValidateAppliedToAllocateAmount();
            RaiseCanExecuteChanged();
        }

        private void WarnAboutItemsWithoutCode(IList<LandedCostAddToOrderItemBaseViewModel> selectedItems)
        {
            // At most one warning is shown: a missing tariff in Tariff mode returns before the
            // duty check.
            if (AppliedSplitModeType == LandedCostSplitModeType.Tariff &&
                selectedItems.OfType<LandedCostAddToOrderTariffItemViewModel>().Any(x => x.SelectedTariff == null))
            {
                _messageDialog.Show(
                    OMS.Resources.Dictionary.m_LandedCostMissingTariffWarning,
                    MessageType.Warning,
                    MessageBoxButton.OK);
                return;
            }

            if (AppliedSplitModeType == LandedCostSplitModeType.Duty &&
                selectedItems.OfType<LandedCostAddToOrderDutyItemViewModel>().Any(x => x.SelectedDuty == null))
            {
                _messageDialog.Show(
                    OMS.Resources.Dictionary.m_LandedCostMissingDutyWarning,
                    MessageType.Warning,
                    MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Gives each row a share of AppliedToAllocateAmount in proportion to its weight. Rounded
        /// shares go to every weighted row except the last one, which gets the remainder. The
        /// shares therefore add up exactly to the amount.
        /// </summary>
        private void SplitAmountByWeight<TItem>(
            IList<TItem> selectedItems,
            Func<TItem, decimal?> getWeight)
            where TItem : LandedCostAddToOrderItemBaseViewModel
        {
            var allocated = 0.0m;
            var totalWeight = selectedItems.Sum(x => getWeight(x) ?? 0.0m);
            // Null weights count as zero here and in the total. Only rows with a non-zero weight
            // can take the remainder.
            var lastItemWithWeight = selectedItems.LastOrDefault(x => (getWeight(x) ?? 0.0m) != decimal.Zero);

            foreach (var itemModel in selectedItems)
            {
                var weight = getWeight(itemModel) ?? 0.0m;

                // Zero-weight rows get 0. So does every row when the weights sum to zero,
                // including when non-zero weights cancel out, such as 2 and -2.
                if (weight == decimal.Zero || totalWeight == decimal.Zero)
                {
                    itemModel.LandedCost = 0.0m;
                    continue;
                }

                // Example: amount 100, weights 2, 0 and 3 give a total of 5. The first row gets
                // RoundTotal(100 × 0.4) = 40, and the second gets 0. The third is the last
                // weighted row, so it gets 100 − 40 = 60.
                if (lastItemWithWeight == itemModel)
                {
                    itemModel.LandedCost = AppliedToAllocateAmount - allocated;
                }
                else
                {
                    var ratio = weight / totalWeight;
                    itemModel.LandedCost = RoundHelper.RoundTotal(AppliedToAllocateAmount * ratio);
                }

                // Only amounts actually assigned are summed, so the remainder absorbs the rounding
                // of every earlier share.
                allocated += itemModel.LandedCost.Value;
            }
        }

        #endregion

        #region Source Addition Commands

        /// <summary>
        /// Each command property passes its own property expression and handler to GetCommand.
        /// RefreshSourcePart goes through GetAsyncCommand because it is awaited.
        /// </summary>
        public DelegateCommand OpenSourceOrderCommand =>
            GetCommand(() => OpenSourceOrderCommand, OpenSourceOrder);

        public DelegateCommand AddSourceBillCommand =>
            GetCommand(() => AddSourceBillCommand, AddSourceBill);

        public DelegateCommand AddSourceVendorCreditCommand =>
            GetCommand(() => AddSourceVendorCreditCommand, AddSourceVendorCredit);

        public DelegateCommand AddSourceSaleOrderCommand =>
            GetCommand(() => AddSourceSaleOrderCommand, AddSourceSaleOrder);

        public DelegateCommand AddSourceInvoiceCommand =>
            GetCommand(() => AddSourceInvoiceCommand, AddSourceInvoice);

        public DelegateCommand ExpandAllSourceOrdersCommand =>
            GetCommand(() => ExpandAllSourceOrdersCommand, ExpandAllSourceOrders);

        public DelegateCommand DeleteSourceOrderCommand =>
            GetCommand(() => DeleteSourceOrderCommand, DeleteSourceOrder);

        public SimpleAsyncDelegateCommand RefreshSourcePartCommand =>
            GetAsyncCommand(() => RefreshSourcePartCommand, RefreshSourcePart);

        public DelegateCommand ClearSourcePartCommand =>
            GetCommand(() => ClearSourcePartCommand, ClearSourcePart);

        #endregion

        #region Allocation Commands

        private async void SaveLandedCost()
        {
            // Wait(true) is matched by Wait(false) on both the failed-save return and the normal
            // end of the method.
            Wait(true);

            if (!await SaveLandedInternal())
            {
                Wait(false);
                return;
            }

            // After a successful save the whole screen is emptied. The source orders, target rows
            // and applied source item are all cleared, and the amount is reset to zero.
            ClearLandedCostSourceOrders();
            ClearLandedCostItems();
            AppliedToAllocateAmount = 0.0m;
            AppliedFromOrderItem = null;
            CheckedFromOrderItem = null;

            ValidateAppliedToAllocateAmount();
            Wait(false);
        }

        private async void SaveLandedCostAndContinue()
        {
            Wait(true);

            if (!await SaveLandedInternal())
            {
                Wait(false);
                return;
            }

            // Unlike SaveLandedCost, both parts are reloaded rather than cleared, so the user can
            // start another allocation right away. The applied source and amount are still reset.
            await RefreshSourcePartInternal(true);
            await RefreshTargetPartInternal(true);

            AppliedToAllocateAmount = 0.0m;
            AppliedFromOrderItem = null;
            CheckedFromOrderItem = null;

            ValidateAppliedToAllocateAmount();
            Wait(false);
        }

        private async Task<bool> SaveLandedInternal()
        {
            var addLandedCostModelList = new List<AddLandedCostModel>();

            // One record is built per distinct model among the selected, non-empty rows that carry
            // a non-zero LandedCost. Distinct collapses several rows that share one model into a
            // single record.
            foreach (var item in LandedCostOrderItems
                         .Where(x => !x.IsEmptyItem &&
                                     x.Selected &&
                                     x.LandedCost != null &&
                                     x.LandedCost.Value != decimal.Zero)
                         .Select(x => x.Model)
                         .Distinct()
                         .ToList())
            {
                // The amount comes from the model's own LandedCost. The source fields dereference
                // AppliedFromOrderItem and AppliedSplitModeType without checks; CanSaveLandedCost
                // only allows saving when both are set.
                var addLandedCostModel = new AddLandedCostModel
                {
                    Amount = item.LandedCost!.Value,
                    AddedFromOrderId = AppliedFromOrderItem.Order.Id!.Value,
                    AddedFromOrderItemId = AppliedFromOrderItem.OrderItemId,
                    AddedFromOrderExpenseItemId = AppliedFromOrderItem.OrderExpenseItemId,
                    AddedFromOrderType = AppliedFromOrderItem.Order.BusinessObjectType,
                    FromItemId = AppliedFromOrderItem.ItemId,
                    SplitModeType = AppliedSplitModeType!.Value,
                    AddedToEntityId = item.OrderItemId!.Value,
                    AddedToEntityType = item.OrderItemType,
                    ToItemId = item.ItemId
                };

                // Only Duty and Tariff modes send a code Id and percent. Other split modes leave
                // those fields unset.
                switch (AppliedSplitModeType)
                {
                    case LandedCostSplitModeType.Duty:
                        addLandedCostModel.DutyId = item.Duty?.Id;
                        addLandedCostModel.DutyPercent = item.DutyPercent;
                        break;
                    case LandedCostSplitModeType.Tariff:
                        addLandedCostModel.TariffId = item.Tariff?.Id;
                        addLandedCostModel.TariffPercent = item.TariffPercent;
                        break;
                }

                addLandedCostModelList.Add(addLandedCostModel);
            }

            // Only a RequestException of type ApplicationException is shown to the user and
            // reported as false. Any other exception leaves this method.
            try
            {
                await _landedCostService.AddLandedCost(addLandedCostModelList);
            }
            catch (RequestException rex) when (rex.ExceptionType == RequestExceptionType.ApplicationException)
            {
                _messageDialog.Show(rex.Message, MessageType.Error);
                return false;
            }

            _sendNotificationManager.Success("Landed cost was added");

            return true;
        }

        /// <summary>
        /// Any of the following makes saving unavailable: no rows, no split mode, no selected rows,
        /// no applied source, an invalid selected row, an invalid allocated total, or a source item
        /// applied to itself.
        /// </summary>
        private bool CanSaveLandedCost()
        {
            if (LandedCostOrderItems == null ||
                AppliedSplitModeType == null)
            {
                return false;
            }

            // This counts every selected row, empty placeholder rows included, unlike the filters
            // used for saving.
            var selectedOrderItems = LandedCostOrderItems.Where(x => x.Selected).ToList();
            if (selectedOrderItems.Count == 0)
            {
                return false;
            }

            return AppliedFromOrderItem != null &&
                   selectedOrderItems.All(x => x.IsValid()) &&
                   LandedCostAllocatedValidToAllItems &&
                   !AppliedItemLinkedToHimSelf;
        }

        #endregion

        /// <summary>
        /// The four detail panels use private setters, so only this class assigns them. The Add…
        /// source methods below open them.
        /// </summary>
        public LandedCostAddBillDetailedPanelViewModel LandedCostAddBillDetailedPanelViewModel { get; private set; }
        public LandedCostAddVendorCreditDetailedPanelViewModel LandedCostAddVendorCreditDetailedPanelViewModel { get; private set; }
        public LandedCostAddSaleOrderDetailedPanelViewModel LandedCostAddSaleDetailedPanelViewModel { get; private set; }
        public LandedCostAddInvoiceDetailedPanelViewModel LandedCostAddInvoiceDetailedPanelViewModel { get; private set; }
        public ColumnSelectorViewModel ColumnSelector => _columnSelector;

        #region Properties

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public ObservableRangeCollection<LandedCostAddFromOrderItemViewModel> AddLandedCostFromItems { get => _addLandedCostFromItems; set { _addLandedCostFromItems = value; RaisePropertyChanged(() => AddLandedCostFromItems); } }

        public LandedCostAddFromOrderItemViewModel SelectedAddLandedCostFromItem { get => _selectedAddLandedCostFromItem; set { _selectedAddLandedCostFromItem = value; RaisePropertyChanged(() => SelectedAddLandedCostFromItem); } }
        public LandedCostAddFromOrderItemViewModel CheckedFromOrderItem { get => _checkedFromOrderItem; set { _checkedFromOrderItem = value; RaisePropertyChanged(() => CheckedFromOrderItem); } }

        public bool HasMemo { get => _hasMemo; set { _hasMemo = value; RaisePropertyChanged(() => HasMemo); } }

        #endregion

        #region Methods

        /// <summary>
        /// Builds three columns for the add-to list: Vendor/Description, Memo and Amount. Memo
        /// visibility is tied to ShowMemo. The result of ColumnSelector.Init for the
        /// "LandedCostAddBillList" key is returned as is.
        /// </summary>
        protected async Task<bool> InitColumnPicker()
        {
            var addToColumns = new List<ColumnSelectorItemViewModel>();

            var vendorInfo = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vendorInfo.Map("Vendor/Description", true);
            addToColumns.Add(vendorInfo);

            var memoInfo = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            memoInfo.Map("Memo", true, ShowMemo);
            addToColumns.Add(memoInfo);

            var amountInfo = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            amountInfo.Map("Amount", true, null);
            addToColumns.Add(amountInfo);

            return await ColumnSelector.Init(addToColumns, "LandedCostAddBillList");
        }

        /// <summary>
        /// Each Add… method opens its detail panel by calling Show(null).
        /// </summary>
        private void AddSourceBill()
        {
           LandedCostAddBillDetailedPanelViewModel.Show(null);
        }

        private void AddSourceVendorCredit()
        {
            LandedCostAddVendorCreditDetailedPanelViewModel.Show(null);
        }

        private void AddSourceSaleOrder()
        {
            LandedCostAddSaleDetailedPanelViewModel.Show(null);
        }

        private void AddSourceInvoice()
        {
             LandedCostAddInvoiceDetailedPanelViewModel.Show(null);
        }

        #endregion
    }
}
