/*
 * This part of the sale order line view model reacts to the chosen item and feeds item data into
 * the line. It refreshes stock and allocation, collects the parent order's expenses that are
 * allocated to this line, and opens the archive item dialogs, passing the archive result back to
 * the line. It also pages through tax codes, areas and units of measure, and converts rate, costs
 * and quantities when the unit of measure changes. State comes from ParentViewModel (bucket, order
 * type, customer, warehouse, expenses) and SelectedItemShortModel, and most update paths finish
 * with CalculateAmount so totals match the new values. The paged searches replace their bound
 * collection when Skip is zero, append otherwise, and return whether the page had any rows.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using OMS.Core.Base.Events;
using OMS.Measurements.Services;
using OMS.Resources;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using Flurl.Http;
using OMS.Client.Data;
using OMS.Core;
using OMS.Core.Managers;
using OMS.Core.Settings;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Measurements.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.Expense;
using OMS.Models.Shared.Taxes;
using OMS.Quoting.Models.SaleOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.ECommerce;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Managers;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;

namespace OMS.ViewModels.SaleOrder.Edit
{
    /// <summary>
    /// <see cref="OMS.ViewModels.Core.Base.Order.OrderItem.BaseOrderItemWithCustomDataViewModel{OMS.Domain.Models.SaleOrders.SaleOrderItemModel, OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel}" />
    /// Implements the <see cref="OMS.Shared.Common.Discount.Interfaces.Models.Item.IDiscountableItemModel" />
    /// </summary>
    /// <seealso cref="OMS.ViewModels.Core.Base.Order.OrderItem.BaseOrderItemWithCustomDataViewModel{OMS.Domain.Models.SaleOrders.SaleOrderItemModel, OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel}" />
    /// <seealso cref="OMS.Shared.Common.Discount.Interfaces.Models.Item.IDiscountableItemModel" />
    public partial class SaleOrderItemViewModel :
        BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel, SaleOrderViewModel>,
        IDiscountableItemModel
        
    {
        #region Methods

        /// <summary>
        /// Does nothing unless an item with an id is selected and its type is inventory or
        /// assembly.
        /// </summary>
        public void UpdateByItem()
        {
            if (SelectedItemShortModel?.Id != null && SelectedItemShortModel.Type.IsInventoryOrAssembly())
            {
                // Stock and allocation are refreshed only while the order is Quoted or Draft, or
                // while this line has not been saved yet (Model.Id is null). A saved line on an
                // order in another bucket keeps its stored values, but its amount is still
                // recalculated below.
                if (ParentViewModel.Model.Bucket is SaleOrderBucket.Quoted or SaleOrderBucket.Draft || Model.Id == null)
                {
                    if (SelectedItemShortModel.Type == ItemType.Service)
                    {
                        IsDropShip = false;
                    }

                    RealAvailableQty = SelectedItemShortModel.InStock;
                    // On a Backorder order the line is forced to Back allocation, overriding
                    // whatever allocation it had.
                    if (ParentViewModel.Model.SaleOrderType == OMS.Shared.Common.Enums.SaleOrder.SaleOrderType.Backorder)
                    {
                        AllocationType = AllocationType.Back;
                    }
                }

                // Runs for every qualifying item, whichever bucket the order is in.
                CalculateAmount();
            }
        }

        /// <summary>
        /// Always returns a new list, never null; it is empty when there is no parent, the parent
        /// has no expenses, or every expense is a placeholder row.
        /// </summary>
        public IList<SaleOrderItemExpenseItemViewModel> GetLinkedExpenses()
        {
            var expenses = new List<SaleOrderItemExpenseItemViewModel>();

            if (ParentViewModel == null)
            {
                return expenses;
            }

            if (ParentViewModel.Expenses == null || ParentViewModel.Expenses.Count == 0)
            {
                return expenses;
            }

            if (ParentViewModel.Expenses.All(x => x.IsEmptyItem))
            {
                return expenses;
            }

            // Only expenses whose IsEmptyItem is false are scanned, whatever the variable name
            // suggests.
            var emptyItemExpenses = ParentViewModel.Expenses.Where(x => !x.IsEmptyItem).ToList();
            foreach (var expense in emptyItemExpenses)
            {
                if (expense.ExpenseAllocations == null || expense.ExpenseAllocations.Count == 0)
                {
                    continue;
                }

                // A saved line matches an allocation by Id, or an allocation that has no Id yet by
                // UniqueSystemIdentificator. An unsaved line can only match by
                // UniqueSystemIdentificator. Each expense is added at most once, however many of
                // its allocations match.
                if (Model.Id != null)
                {
                    if (expense.ExpenseAllocations.Count(x => x.Id == Model.Id || (x.Id == null && x.UniqueSystemIdentificator == Model.UniqueSystemIdentificator)) > 0)
                    {
                        expenses.Add(expense);
                    }
                }
                else if (expense.ExpenseAllocations.Count(x => x.UniqueSystemIdentificator == Model.UniqueSystemIdentificator) > 0)
                {
                    expenses.Add(expense);
                }
            }

            return expenses;
        }

        #region Overide methods

        #region The search for new item

        /// <summary>
        /// Sends the search text to the archive manager along with the sales order context:
        /// customer, warehouse, the SalesOrder unit of measure object type, this line's custom
        /// field values, and only those dictionary selections that have an id. The parent shows its
        /// busy state for the whole await. If the call throws, the exception propagates and the
        /// busy state is not cleared here.
        /// </summary>
        private async Task<bool> AddNewItem(string value)
        {
            ParentViewModel.Wait();
            await _archiveItemManager.AddNewItem(new OMS.ViewModels.ArchiveItem.Models.ArchiveItemOpenDialogParam
            {
                Search = value,
                CustomerId = ParentViewModel.SelectedCustomer?.Id,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                UnitOfMeasureBusinessObjectType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.SalesOrder,
                CustomFields = Fields.Select(x => new CustomFieldValueModel
                {
                    Id = x.Key,
                    Value = x.Value.Model
                }).ToList(),
                CustomDictionaries = Dictionaries
                    .Where(x => x.Value.Model?.Id != null)
                    .Select(x => x.Value.Model)
                    .ToList()
            });
            
            ParentViewModel.Wait(false);
            // Returns true no matter what the manager did.
            return true;
        }

        /// <summary>
        /// Sends the same parameters as AddNewItem but opens the add-item dialog and returns the
        /// manager's own result. The parent's busy state is not touched here.
        /// </summary>
        protected async Task<bool> OpenArchiveItemsDialog(string search)
        {
            return await _archiveItemManager.OpenAddItemDialog(new OMS.ViewModels.ArchiveItem.Models.ArchiveItemOpenDialogParam
            {
                Search = search,
                CustomerId = ParentViewModel.SelectedCustomer?.Id,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                UnitOfMeasureBusinessObjectType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.SalesOrder,
                CustomFields = Fields.Select(x => new CustomFieldValueModel
                {
                    Id = x.Key,
                    Value = x.Value.Model
                }).ToList(),
                CustomDictionaries = Dictionaries
                    .Where(x => x.Value.Model?.Id != null)
                    .Select(x => x.Value.Model)
                    .ToList()
            });
        }

         /// <summary>
        /// Add search result from archive event handler
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The e</param>
        protected void AddSearchResultFromArchiveEventHandler(object sender, OMS.ViewModels.ArchiveItem.Models.AddItemFromArchiveResultEventArgs e)
        {
            // The event handler is synchronous, so the async add is started and released with
            // Forget instead of being awaited. The handler returns before the item is applied.
            AddSearchResultFromArchive(e.Data).Forget();
        }
        
        protected async Task<bool> AddSearchResultFromArchive(OMS.ViewModels.ArchiveItem.Models.AddItemFromArchiveResult result)
        {
            // The archive result is applied to this line by the shared extension helper, which is
            // also the source of the returned flag.
            return await ViewModelArchiveItemEx.AddSearchResultFromArchiveToOrderItem(this, result);
        }
        #endregion

        /// <summary>
        /// Subscribes to archive results only when an archive manager exists, but always listens
        /// for changes in the validation group's error state.
        /// </summary>
        protected override void AttachEvents()
        {
            if (_archiveItemManager != null)
            {
                _archiveItemManager.AddSearchResultFromArchive.Add(AddSearchResultFromArchiveEventHandler);
            }

            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        private void EditSettings()
        {
            // Has the parent re-check allocation info for this line only, with false as the first
            // argument.
            ParentViewModel.CheckAllocationInfo(false, this);
        }

        /// <summary>
        /// Initialises the line's notes from the item's internal note. When skipCreatingQuestions
        /// is false, it also adds one internal question-to-customer note for each question on the
        /// item.
        /// </summary>
        private void TryCreateNotes(bool skipCreatingQuestions = true)
        {
            Model.TryInitOrderNotes(BusinessObjectType.SaleOrderItem, SelectedItemShortModel?.InternalNote);
            if (!skipCreatingQuestions)
            {
                if (SelectedItemShortModel?.AdditionalInfo?.Questions?.Count > 0)
                {
                    foreach (var question in SelectedItemShortModel.AdditionalInfo.Questions)
                    {
                        Model.Notes.AddNote(new OrderNoteModel
                        {
                            NoteReferenceType = NoteReferenceType.InventoryOrder,
                            EntityType = BusinessObjectType.SaleOrderItem,
                            QuestionToCustomer = true,
                            Text = question.Question,
                            Internal = true
                        });
                    }
                }
            }

            // Raised on every path so bindings to Notes refresh even when no question notes were
            // added.
            RaisePropertyChanged(() => Notes);
        }

        /// <summary>
        /// Tax code paging: a first page (Skip 0) rebuilds TaxCodes, so earlier results are
        /// dropped; later pages extend it.
        /// </summary>
        private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
        {
            var items = await _taxCodeService.Search(filter);

            if (filter.Skip == 0)
            {
                TaxCodes = new ObservableRangeCollection<TaxCodeDto>(items);
            }
            else
            {
                TaxCodes.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Area search filters only by name and the Area dictionary type, ignoring the filter's
        /// Skip and Take. It always replaces DynamicDictionaryAreas and never appends.
        /// </summary>
        private async Task<bool> SearchAreasByName(SearchFilterModel filter)
        {
            var entities = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                Name = filter.Search,
                DictionaryType = DynamicDictionaryType.Area,
            });

            // Materialised once so the projection and the Any check below do not enumerate the
            // service result twice.
            var items = entities.ToArray();

            DynamicDictionaryAreas = new ObservableRangeCollection<NameDescriptionDto>(items?.Select(x => new NameDescriptionDto
            {
                Id = x.Id,
                Name = x.Value,
                Description = x.Description
            }).ToList());

            return items.Any();
        }
        #region BaseItem methods

        /// <summary>
        /// Remembers every non-null old unit. A call whose old unit is null then converts from the
        /// last remembered unit. When the new unit is null, it returns null and changes nothing
        /// else.
        /// </summary>
        private async Task<OMS.Domain.Models.SaleOrders.SaleOrderItemUomModel> ConvertMeasures(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
        {
            if (oldMeasure is not null)
            {
                _lastSelectedMeasure = oldMeasure;
            }

            if (newMeasure != null)
            {
                oldMeasure = oldMeasure ?? _lastSelectedMeasure;

                // The manager converts the current rate, item, average and list costs, price level
                // rates, incoming PO quantity, stock, weight and ordered quantity from the old
                // unit to the new one.
                var uomModel = await _unitOfMeasureManager.RecalculateItemRate(
                    Rate,
                    oldMeasure,
                    newMeasure,
                    SelectedItemShortModel?.ItemCost,
                    SelectedItemShortModel?.AdditionalInfo?.AvgCost,
                    SelectedItemShortModel?.AdditionalInfo?.ListCost,
                    PriceLevelRates.Select(x => x.Model).ToList(),
                    SelectedItemShortModel?.AdditionalInfo?.IncomingPoQty,
                    SelectedItemShortModel?.InStock,
                    SelectedItemShortModel?.AdditionalInfo?.Weight,
                    Ordered
                );

                // Price level rates are updated from the converted model before Rate is assigned.
                UpdatePricesByUOM(uomModel);

                Rate = uomModel.Rate;
                if (SelectedItemShortModel?.AdditionalInfo != null)
                {
                    SelectedItemShortModel.AdditionalInfo.Weight = uomModel.Weight;
                }
                if (SelectedItemShortModel != null)
                {
                    // Stock and incoming PO quantity are overwritten only when the conversion
                    // returned a value for them, so missing values keep the previous figures.
                    if (uomModel.InStockQty.HasValue)
                    {
                        SelectedItemShortModel.InStock = uomModel.InStockQty.Value;
                    }

                    if (SelectedItemShortModel.AdditionalInfo != null && uomModel.IncomingPoQty.HasValue)
                    {
                        SelectedItemShortModel.AdditionalInfo.IncomingPoQty = uomModel.IncomingPoQty.Value;
                    }
                }

                // Hook that lets derived lines rescale child items, using the ids of both units.
                await RecalculateChildItemQty(oldMeasure?.Id, newMeasure?.Id);

                // Available quantity takes the converted stock, or 0 when no item is selected. It
                // is then written back to the item so both hold the same figure.
                RealAvailableQty = SelectedItemShortModel?.InStock ?? default(decimal);
                RaisePropertyChanged(() => AllQtyIsAvailable);
                if (SelectedItemShortModel != null)
                {
                    SelectedItemShortModel.InStock = RealAvailableQty;
                }

                if (SelectedItemShortModel?.AdditionalInfo != null)
                {
                    // A missing converted average cost is stored as 0, not left at its old value.
                    SelectedItemShortModel.AdditionalInfo.AvgCost = uomModel.AvgCost ?? 0;
                }

                // Average cost is validated only after it has been converted, and the amount is
                // computed last so it uses the new rate.
                await ValidateAvgCost();

                CalculateAmount();

                return uomModel;
            }

            return null;
        }

        /// <summary>
        /// Does nothing by default; derived classes override it to adjust dependent quantities on a
        /// unit change.
        /// </summary>
        protected virtual Task RecalculateChildItemQty(long? oldUnitOfMeasureId, long? newUnitOfMeasureId)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Offers only the units in the selected item's unit of measure set, excluding custom
        /// units, and pages with the filter's Skip and Take.
        /// </summary>
        private async Task<bool> SearchUnitsOfMeasure(SearchFilterModel filter)
        {
            var items = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = SelectedItemShortModel?.AdditionalInfo?.UnitOfMeasureSetId,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            // A first page rebuilds UnitOfMeasures and later pages append to it.
            if (filter.Skip == 0)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(items);
            }
            else
            {
                UnitOfMeasures.AddRange(items);
            }

            return items.Any();
        }
        #endregion
        #endregion

        #endregion
    }
}
