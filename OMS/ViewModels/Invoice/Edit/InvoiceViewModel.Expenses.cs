/*
 * Exposes the invoice editor's bindable state for brands, categories, alternate sales reps, chart
 * of accounts, the items/expenses switch and the expense lines, plus counting and filtering of
 * those lines. Properties that forward to Model hand SetProperty an accessor for the model member,
 * so the value is stored on the invoice model itself; the others keep their value in a backing
 * field. Some setters do follow-up work only when SetProperty reports a real change: renumbering
 * rows, reacting to a new selection, or re-evaluating order items. UpdateCounts and FilterExpenses
 * read OrderItems, Expenses and SearchExpenseQuery without changing them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using NLog;
using OMS.Core.Base.Events;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.User;
using OMS.Models.Schedule;
using OMS.Models.Shared.Auth;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Invoice.Cost;
using OMS.ViewModels.Invoice.Dialogs;
using OMS.ViewModels.Invoice.Freight;
using OMS.ViewModels.Invoice.JournalEntry;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.SaleOrder.DetailedPanels;
using OMS.ViewModels.SaleOrder.QuickView;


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
        /// Reads and writes Model.Brands directly, so the selected brands are saved with the
        /// invoice rather than held only in this view model.
        /// </summary>
        public           List<BrandDto>         SelectedBrands
        {
            get => Model.Brands;
            set => SetProperty(() => SelectedBrands, () => Model.Brands, Model, value);
        }
        public List<NameDescriptionDto> SelectedCategories
        {
            get => Model.Categories;
            set => SetProperty(() => SelectedCategories, () => Model.Categories, Model, value);
        }
        /// <summary>
        /// The list of reps available for selection is kept in a field, unlike
        /// SelectedAltSalesReps, which is stored on the model.
        /// </summary>
        public List<SalesRepresentativeDto>    AltSalesReps
        {
            get => _altSalesReps;
            set => SetProperty(() => AltSalesReps, ref _altSalesReps, value);
        }

        /// <summary>
        /// The attribute ties this property to the IsAltSalesRepValid action, with a message saying
        /// the alternate rep cannot be the main sales rep.
        /// </summary>
        [ActionRule(Action = "IsAltSalesRepValid", ErrorMessage = "Alt. Rep cannot be the same as Main Sales Rep.")]
        public            List<SalesRepresentativeDto>              SelectedAltSalesReps
        {
            get => Model.AltSalesReps;
            set => SetProperty(() => SelectedAltSalesReps, () => Model.AltSalesReps, Model, value);
        }
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            set => SetProperty(() => ChartOfAccounts, ref _chartOfAccounts, value);
        }
        /// <summary>
        /// The items flag and the expenses flag below are separate fields, and this code does not
        /// keep them mutually exclusive.
        /// </summary>
        public bool                            ItemsRadioButtonIsChecked
        {
            get => _itemsRadioButtonIsChecked;
            set => SetProperty(() => ItemsRadioButtonIsChecked, ref _itemsRadioButtonIsChecked, value);
        }

        public bool                            ExpensesRadioButtonIsChecked
        {
            get => _expensesRadioButtonIsChecked;
            set => SetProperty(() => ExpensesRadioButtonIsChecked, ref _expensesRadioButtonIsChecked, value);
        }

        public long                            ItemsCount
        {
            get => _itemsCount;
            set => SetProperty(() => ItemsCount, ref _itemsCount, value);
        }

        public long                            ExpensesCount
        {
            get => _expensesCount;
            set => SetProperty(() => ExpensesCount, ref _expensesCount, value);
        }

        public ObservableRangeCollection<InvoiceExpenseItemViewModel> Expenses
        {
            get => _expenses;
            set => SetProperty(() => Expenses, ref _expenses, value);
        }

        public ObservableRangeCollection<SaleOrderExpensesModel> ExpensesTotals
        {
            get => _expensesTotals;
            set => SetProperty(() => ExpensesTotals, ref _expensesTotals, value);
        }

        /// <summary>
        /// Row numbers depend on the current view, so they are rebuilt whenever a different view is
        /// assigned.
        /// </summary>
        public ICollectionView ExpensesView
        {
            get => _expensesView;
            set
            {
                // UpdateRowNumbers runs only when SetProperty reports a change, so assigning the
                // same view again does not renumber rows.
                if (SetProperty(() => ExpensesView, ref _expensesView, value))
                {
                    UpdateRowNumbers();
                }
            }
        }

        public virtual InvoiceExpenseItemViewModel SelectedOrderExpense
        {
            get => _selectedOrderExpense;
            set
            {
                // SelectedItemChanged is called only for an actual change of selection, not when
                // the same expense is assigned again.
                if (SetProperty(() => SelectedOrderExpense, ref _selectedOrderExpense, value))
                {
                    SelectedItemChanged();
                }
            }
        }


        public bool NotTrackableInventoryOrder
        {
            get => Model.NotTrackableInventoryOrder;
            set
            {
                // The follow-up work below runs only when the flag really changes on the model.
                if (SetProperty(() => NotTrackableInventoryOrder, () => Model.NotTrackableInventoryOrder, Model, value))
                {
                    // Each order item re-applies its quantity check rule, since that rule depends
                    // on whether the order tracks inventory.
                    foreach (var item in OrderItems)
                    {
                        item.SetDisableQtyCheckByItemType();
                    }

                    // Refreshing the column selector lets its column set follow the changed
                    // inventory mode.
                    ColumnSelector.Refresh();

                    // Switching to a non-trackable order clears the allocation warehouse;
                    // switching back leaves it null until it is set again.
                    if (NotTrackableInventoryOrder)
                    {
                        AllocationWarehouse = null;
                    }
                }
            }
        }
        public bool                            HasLabel
        {
            get => Model.HasLabel;
            set => SetProperty(() => HasLabel, () => Model.HasLabel, Model, value);
        }
        public bool                            ShowTax
        {
            get => _showTax;
            set => SetProperty(() => ShowTax, ref _showTax, value);
        }
        public bool                            UseCases
        {
            get => _useCases;
            set => SetProperty(() => UseCases, ref _useCases, value);
        }
        public bool                            ViewDiscountAsHorizontalLine
        {
            get => _viewDiscountAsHorizontalLine;
            set => SetProperty(() => ViewDiscountAsHorizontalLine, ref _viewDiscountAsHorizontalLine, value);
        }
        public bool                            LandedCostNotFullyApplied
        {
            get => Model.LandedCostNotFullyApplied;
            set => SetProperty(() => LandedCostNotFullyApplied, () => Model.LandedCostNotFullyApplied, Model, value);
        }
        /// <summary>
        /// Counts only rows holding real data, so blank entry rows never add to either total.
        /// </summary>
        public void UpdateCounts()
        {
            // Group footer rows are excluded as well; for example 3 items, 1 empty row and 1
            // footer give ItemsCount 3.
            ItemsCount = OrderItems.Count(x => !x.IsEmptyItem && !(x is InvoiceGroupFooterItemViewModel));
            // Expenses have no footer rows, so only empty rows are excluded here.
            ExpensesCount = Expenses.Count(x => !x.IsEmptyItem);
        }

        /// <summary>
        /// Shaped as a collection view filter: it returns true to keep a row and matches the query
        /// case-insensitively by upper-casing both sides with the invariant culture.
        /// </summary>
        public bool FilterExpenses(object obj)
        {
            if (obj is InvoiceExpenseItemViewModel item)
            {
                // The blank entry row always stays visible so a new expense can still be typed
                // while a search is active.
                if(item.IsEmptyItem)
                    return true;

                // Rows without a chosen expense item stay visible too, since none of the search
                // fields below can match them.
                if(item.SelectedItem == null) return true;

                // The row passes if the query is in the item name, in any description text, or in
                // the manufacturer part number. The middle clause is also true whenever the query
                // is empty, so an empty query shows every row. For example, the query "box" keeps
                // an item named "Shipping Box", because "SHIPPING BOX" contains "BOX".
                return (!string.IsNullOrEmpty(SearchExpenseQuery) && item.SelectedItem?.Name?.ToUpperInvariant().Contains(SearchExpenseQuery.ToUpperInvariant()) == true) ||
                       (string.IsNullOrEmpty(SearchExpenseQuery) || (item.Descriptions?.Count > 0 && item.Descriptions.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchExpenseQuery.ToUpperInvariant())))) ||
                       (!string.IsNullOrEmpty(SearchExpenseQuery) && !string.IsNullOrEmpty(item.SelectedItem?.ManufacturerPartNumber) && item.SelectedItem?.ManufacturerPartNumber?.ToUpperInvariant()?.Contains(SearchExpenseQuery.ToUpperInvariant()) == true);
            }

            // Any object that is not an expense row view model is filtered out.
            return false;
        }

    }
}
