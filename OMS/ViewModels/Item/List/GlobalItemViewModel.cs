/*
 * Represents one item row in a selectable list, holding item details, prices, stock quantities and
 * the lookup lists attached to it. Changing Selected through its setter raises a property change
 * and then tells the parent list that the selection changed. SetSelected changes the same flag
 * without telling the parent. The parent is held only through a weak reference, so this row does
 * not keep its list alive.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using System.IO;

namespace OMS.ViewModels.Item.List
{
    public class GlobalItemViewModel : SimpleNotifyModel, IBaseListItemModel
    {
        private bool _selected;
        /// <summary>
        /// Wrapped in a weak reference so the row does not keep the parent list view model in
        /// memory.
        /// </summary>
        private WeakReferenceEx<ISelectableListViewModel> _parentViewModel;
        public bool Selected
        {
            get => _selected;
            set
            {
                // Only a real change notifies the view and the parent, so assigning the current
                // value again does nothing.
                if (_selected != value)
                {
                    _selected = value;
                    OnPropertyChanged(nameof(Selected));
                    ParentViewModel.SelectionChanged();
                }
            }
        }

        public ISelectableListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment replaces the wrapper with a new weak reference to the given value.
            set => _parentViewModel = new WeakReferenceEx<ISelectableListViewModel>(value);
        }
        public long? Id { get; set; }
        public string? Name { get; set; }
        public string? DisplayName { get; set; }
        public string? Description { get; set; }
        public string? ManufacturerPartNumber { get; set; }
        public string? SKUNumber { get; set; }
        public string? Department { get; set; }
        public decimal? AvgCost { get; set; }
        public decimal? SalesPriceA { get; set; }
        public decimal? SalesPriceB { get; set; }
        public decimal? SalesPriceC { get; set; }
        public decimal InStock { get; set; }
        public decimal? Allocated { get; set; }
        public decimal? Available { get; set; }
        public long? ImageId { get; set; }
        public List<NameDescriptionDto>? ItemClasses { get; set; }
        public List<NameDescriptionDto>? DynamicDictionaryItems { get; set; }
        public List<BrandDto>? Brands { get; set; }
        public List<NameDescriptionDto>? Categories { get; set; }
        public int NestedLevel { get; set; }
        public bool IsParent { get; set; }
        public ItemType Type { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public string? UnitOfMeasureName { get; set; }
        public string? SellingUnitOfMeasureAbbreviation { get; set; }
        public long? UnitOfMeasureSetId { get; set; }
        public bool AlwaysMakeNewOnPointOfSale { get; set; }
        public Stream? ImageSource { get; set; }
        public string? ImageUrl { get; set; }
        public bool IsInactive { get; set; }
        public decimal? SafetyStock { get; set; }
        public bool UnderSafetyStock
        {
            // Both values are nullable, so the comparison is false when either is null; for
            // example SafetyStock 10 and Available 4 on an inventory or assembly item gives true.
            get => SafetyStock > Available
                   && Type.IsInventoryOrAssembly();
        }

        /// <summary>
        /// Raises the property change even when the value is unchanged, and does not call
        /// SelectionChanged on the parent.
        /// </summary>
        public void SetSelected(bool value)
        {
            _selected = value;
            OnPropertyChanged(nameof(Selected));
        }
    }
}
