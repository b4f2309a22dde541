/*
 * Base for pallet overview blocks; each subclass reports its block type and whether it is visible.
 */
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Resources;
using System.Collections.Generic;

namespace OMS.ViewModels.Dictionary.Pallet.Overview
{
    public abstract class PalletOverviewBlockViewModel
    {
        public abstract PalletOverviewBlockType BlockType { get; }

        public abstract bool IsVisible { get; }
    }
}
