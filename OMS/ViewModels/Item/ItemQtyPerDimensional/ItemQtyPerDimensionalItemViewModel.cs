/*
 * Represents one row of a quantity grid: a main dimension value paired with a list of secondary
 * dimension value cells, each holding an editable quantity. Each cell reaches its owning
 * ItemQtyPerDimensionalViewModel through a WeakReferenceEx. Changing a cell's quantity asks that
 * owner, and the owner's own parent, to re-check whether their commands can run.
 */
using System.Collections.Generic;

using MireDex.Client.ViewModels;

using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Shared.Common;

namespace OMS.ViewModels.Item.ItemQtyPerDimensional
{
    public class ItemQtyPerDimensionalItemValueViewModel 
    {
        private WeakReferenceEx<ItemQtyPerDimensionalViewModel> _parentViewModel;

        public ItemQtyPerDimensionalViewModel ParentViewModel
        {
            // Returns null if no parent was ever assigned. Otherwise it returns whatever the
            // wrapper's Target yields.
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<ItemQtyPerDimensionalViewModel>(value); }
        }
        
        public DimensionValueDto Model { get; set; }

        private decimal? _qty;
        public decimal? Qty
        {
            get { return _qty; }
            set
            {
                _qty = value;

                // Both levels are notified, so editing one cell can enable or disable commands on
                // the panel and on its owner. The null-conditionals skip a missing parent at
                // either level.
                ParentViewModel?.RaiseCanExecuteChanged();
                ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged();
            }
        }        
    }
    
    public class ItemQtyPerDimensionalItemViewModel
    {
        public long? MainDimensionId { get; set; }
        public long? SecondaryDimensionId { get; set; }

        public DimensionValueDto MainDimensionValue { get; set; }
        public IList<ItemQtyPerDimensionalItemValueViewModel> SecondaryDimensionValues { get; set; }
    }
}
