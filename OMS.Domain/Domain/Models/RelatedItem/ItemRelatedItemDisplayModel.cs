/*
 * Wraps a related item for display and selection. The constructor copies fields from an
 * ItemRelatedItemDisplayDto, and Added is the only property that raises PropertyChanged, so bound
 * views see changes to that flag alone. Name and ToString both return ItemName.
 */
namespace OMS.Domain.Models.RelatedItem
{
    using OMS.Models.Shared.Base.ItemSelector;
    using OMS.Models.Shared.Item.Item.RelatedItem;
    using OMS.Shared.Common.Enums.Item;
    using OMS.UnitOfMeasure.Models;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class ItemRelatedItemDisplayModel : ItemRelatedItemBaseModel, INotifyPropertyChanged, IStepValue
    {
        private bool _added;

        /// <summary>
        /// The dto must be non-null; dto.Name goes into ItemName, and AddedQty is not copied, so it
        /// starts null.
        /// </summary>
        public ItemRelatedItemDisplayModel(ItemRelatedItemDisplayDto dto)
        {
            this.Id = dto.Id;
            this.ItemId = dto.ItemId;

            this.ItemQty = dto.ItemQty;
            this.ItemCost = dto.ItemCost;
            this.RelatedItemId = dto.RelatedItemId;
            this.Description = dto.Description;
            this.Discount = dto.Discount;
            this.UnitOfMeasure = dto.UnitOfMeasure;
            this.Type = dto.Type;
            this.ItemName = dto.Name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name => ItemName;

        public string ItemName { get; set; }

        public decimal ItemQty { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal? AddedQty { get; set; }

        public ItemType Type { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public bool Added
        {
            get => _added;
            // Raises PropertyChanged with the name "Added", filled in by CallerMemberName, on
            // every set, even when the value is unchanged.
            set
            {
                _added = value; 
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The null-conditional call makes raising with no subscribers do nothing.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            return this.ItemName;
        }
    }
}
