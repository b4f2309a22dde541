/*
 * Drives a dialog that spreads one sale order item's expense quantity across other items of the
 * same order. On initialization it reads the expense item and the order's items from the view
 * parameters and builds one row per existing allocation. It then pads the grid with blank rows and
 * narrows the item choices to those no row has picked yet. Rows validate against
 * SumLocationQtyIsValid, and saving needs every row to be valid. Save writes the filled rows back
 * into the model's ExpenseAllocations and closes the window with the model as its result. Split
 * spreads the ordered quantity over the rows that have an item.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.SaleOrder.Expense;
using OMS.Navigation;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses
{
    public class SaleOrderExpenseAllocationViewModel : EditViewModel<SaleOrderItemModel>
    {
        /// <summary>
        /// Minimum number of rows the grid is padded to; see CheckEmptyItems.
        /// </summary>
        private const int EmptyItemsCount = 8;

        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;

        private ObservableRangeCollection<SaleOrderExpenseAllocationItemViewModel> _items;
        private ObservableCollection<SaleOrderItemViewModel> _saleOrderItems;

        public SaleOrderExpenseAllocationViewModel(IValidationManager validationManager, NavigationManager navigationManager, ViewParams viewParams,
            NavigationExplorer navigationExplorer, Messenger messenger, MessageDialog messageDialog)
                : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
        }

        public DelegateCommand SplitCommand => GetCommand(() => SplitCommand, Split);

        public ObservableRangeCollection<SaleOrderExpenseAllocationItemViewModel> Items { get => _items; set { _items = value; RaisePropertyChanged(() => Items); } }

        /// <summary>
        /// Qty and Ordered both read the model's Qty, and the sum check compares against Ordered.
        /// </summary>
        public decimal Qty => Model?.Qty ?? 0;

        public string UnitOfMeasure => Model?.UnitOfMeasure?.Abbreviation;

        public decimal ActualCost => Model?.ActualCost ?? 0;

        public decimal Rate => Model?.Rate ?? 0;

        public decimal Ordered => Model?.Qty ?? 0;

        public decimal Amount => RoundHelper.RoundTotal(ActualCost * Ordered);

        /// <summary>
        /// Rows with no quantity are skipped, so rows of 4, blank and 6 sum to 10; a null Items
        /// list gives 0.
        /// </summary>
        public decimal SumExpenseQty => Items?.Where(x => x.Qty != null).Sum(x => (decimal)x.Qty) ?? 0;

        public bool SumLocationQtyIsValid
        {
            get
            {
                // The sum only has to match once at least one row has a quantity. For example,
                // with Ordered 10, rows of 4 and 6 pass and rows of 4 and 5 fail.
                if (Items != null && !Items.All(x => x.Qty == null))
                    return SumExpenseQty == Ordered;

                return true;
            }
        }

        /// <summary>
        /// The full list from the view parameters; SaleOrderItems is this list minus the items
        /// already chosen in a row.
        /// </summary>
        public IList<SaleOrderItemViewModel> AllSaleOrderItems { get; set; }

        public ObservableCollection<SaleOrderItemViewModel> SaleOrderItems { get => _saleOrderItems; set { _saleOrderItems = value; RaisePropertyChanged(() => SaleOrderItems); } }

        /// <summary>
        /// With fewer than 8 rows it adds enough blanks to reach 8, so 3 rows get 5 blanks. With 8
        /// or more rows it adds one blank, but only when no row is blank already.
        /// </summary>
        public void CheckEmptyItems()
        {
            if (Items == null)
                return;

            int countEmptyItems;

            if (Items.Count < EmptyItemsCount)
                countEmptyItems = EmptyItemsCount - Items.Count;
            else if (Items.Any(x => x.IsEmpty))
                return;
            else
                countEmptyItems = 1;

            // Keeps the addition at one row or more once the method gets here.
            countEmptyItems = Math.Max(countEmptyItems, 1);

            var emptyItems = new List<SaleOrderExpenseAllocationItemViewModel>();
            for (var i = 0; i < countEmptyItems; i++)
            {
                var itemVm = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderExpenseAllocationItemViewModel>();
                itemVm.ParentViewModel = this;

                // Started without awaiting, so the padding rows join the grid before their
                // initialization finishes.
                itemVm.Initialize().Forget();

                emptyItems.Add(itemVm);
            }

            Items.AddRange(emptyItems);
        }

        /// <summary>
        /// Rebuilds the choice list from scratch each call, leaving out every item already selected
        /// in a row, as Except compares them.
        /// </summary>
        public void FilterSaleOrderItems()
        {
            var selectedItems = Items
                ?.Where(x => x.SelectedItem != null)
                .Select(x => x.SelectedItem)
                .ToList();

            // selectedItems is null only when Items is null, and then nothing is excluded.
            var items = AllSaleOrderItems.Except(selectedItems ?? []);

            SaleOrderItems = new ObservableCollection<SaleOrderItemViewModel>(items);
        }

        /// <inheritdoc />
        protected override Task<bool> Save(BaseChildControl window)
        {
            // Only rows with both an item and a quantity become allocations, and blank or
            // half-filled rows are dropped. The model's previous allocations are replaced, not
            // merged.
            var expenses = new List<SaleOrderExpenseAllocationQtyModel>();

            foreach (var item in Items.Where(x => x.SelectedItem != null && x.Qty != null))
            {
                var allocation = new SaleOrderExpenseAllocationQtyModel
                {
                    Id = item.SelectedItem.Id,
                    Name = item.SelectedItem.SelectedItemShortModel.Name,
                    Qty = item.Qty,
                    UniqueSystemIdentificator = item.SelectedItem.UniqueSystemIdentificator,
                    UnitOfMeasure = item.UnitOfMeasure,
                    UnitOfMeasureId = item.UnitOfMeasureId
                };

                expenses.Add(allocation);
            }

            Model.ExpenseAllocations = expenses;

            // Passes the edited model back to the caller as a non-cancelled result.
            _navigationExplorer.CloseWindow(window, new View.Core.Models.CloseParameter { IsCancel = false, Result = Model });

            return Task.FromResult(true);
        }

        /// <inheritdoc />
        protected override bool CanSave(BaseChildControl window)
        {
            // Fails while Items is null or the base refuses; otherwise every row must report no
            // errors.
            if (base.CanSave(window) && Items != null)
                return Items.All(x => x.IsValid());

            return false;
        }

        /// <inheritdoc />
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // The caller supplies the expense item under "InputModel" and the order's item view
            // models under "Items".
            var model = ViewParams.Get<SaleOrderItemModel>("InputModel");
            AllSaleOrderItems = ViewParams.Get<List<SaleOrderItemViewModel>>("Items");

            if (model != null)
                Model = model;

            var items = new List<SaleOrderExpenseAllocationItemViewModel>();
            foreach (var allocationModel in model.ExpenseAllocations)
            {
                var itemVm = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderExpenseAllocationItemViewModel>();
                itemVm.ParentViewModel = this;
                itemVm.SelectedItem = AllSaleOrderItems?.FirstOrDefault(x => x.Id.HasValue && allocationModel.Id == x.Id);
                itemVm.Qty = allocationModel.Qty;
                itemVm.UnitOfMeasure = allocationModel.UnitOfMeasure;
                itemVm.UnitOfMeasureId = allocationModel.UnitOfMeasureId;

                // Allocations with an Id are matched by Id, and the others by
                // UniqueSystemIdentificator. An unmatched allocation leaves the row with no item.
                if (allocationModel.Id != null)
                    itemVm.SelectedItem = AllSaleOrderItems?.FirstOrDefault(x => allocationModel.Id == x.Id);
                else
                    itemVm.SelectedItem = AllSaleOrderItems?.FirstOrDefault(x => allocationModel.UniqueSystemIdentificator == x.UniqueSystemIdentificator);

                // Awaited here, unlike the padding rows CheckEmptyItems adds.
                await itemVm.Initialize();

                items.Add(itemVm);
            }

            // Items must be assigned before the next two calls: while it is null, CheckEmptyItems
            // returns at once and FilterSaleOrderItems excludes nothing.
            Items = new ObservableRangeCollection<SaleOrderExpenseAllocationItemViewModel>(items);

            CheckEmptyItems();
            FilterSaleOrderItems();

            return true;
        }

        /// <summary>
        /// Does nothing when no row has an item. Each selected row except the last gets
        /// RoundQty(Ordered / count), and the last gets what remains. For example, with Ordered 10
        /// and three rows, the first two get RoundQty(3.333…) each and the third gets 10 minus
        /// their sum.
        /// </summary>
        private void Split()
        {
            if (Items == null)
                return;

            var items = Items.Where(x => x.SelectedItem != null).ToList();

            if (items.Count == 0)
                return;

            var avgQtyWithRouding = RoundHelper.RoundQty(Ordered / items.Count);
            var sumQty = 0m;

            foreach (var item in items)
            {
                // The last selected row absorbs the rounding remainder, so the rows total exactly
                // Ordered and SumLocationQtyIsValid holds.
                if (items.Last() == item)
                {
                    item.Qty = Ordered - sumQty;
                    sumQty += item.Qty ?? 0;
                }
                else
                {
                    item.Qty = avgQtyWithRouding;
                    sumQty += item.Qty ?? 0;
                }
            }
        }
    }
}
