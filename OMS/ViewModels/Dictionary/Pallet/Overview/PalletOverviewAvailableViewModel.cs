using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Resources;
using OMS.Shared.Common;

namespace OMS.ViewModels.Dictionary.Pallet.Overview
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// View model for the "Available" overview block.
    /// Only visible when there is something left after allocation.
    /// </summary>
    public class PalletOverviewAvailableViewModel : PalletOverviewBlockViewModel
    {
        private readonly PalletOverviewAvailableBlock _model;

        public PalletOverviewAvailableViewModel(PalletOverviewAvailableBlock model)
        {
            _model = model;
        }

        public override PalletOverviewBlockType BlockType => PalletOverviewBlockType.Available;

        /// <summary>
        /// Hidden when the block is null or nothing is left free. A zero or negative AvailableQty
        /// hides it even when some quantity was allocated.
        /// </summary>
        public override bool IsVisible => _model != null && _model.AvailableQty > 0;

        public string Title => Dictionary.l_PalletOverview_WhatIsLeftFree;

        public decimal AvailableQty => _model?.AvailableQty ?? 0;

        public decimal AllocatedQty => _model?.AllocatedQty ?? 0;

        public string UnitOfMeasure => _model?.UnitOfMeasure;

        /// <summary>
        /// Shows what was already allocated, or a note that nothing else was allocated.
        /// </summary>
        public string AllocationSummary
        {
            get
            {
                // A zero or negative allocation shows the "nothing else allocated" text instead of
                // a quantity.
                if (AllocatedQty <= 0)
                {
                    return Dictionary.l_PalletOverview_NothingElseAllocated;
                }

                // The quantity is formatted with the short qty format first, and the result is
                // then placed into the localized template.
                return string.Format(Dictionary.l_PalletOverview_QtyAllocated,
                    string.Format(RoundConstants.QtyShortStringFormat, AllocatedQty));
            }
        }
    }
}
