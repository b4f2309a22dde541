/*
 * Holds one vendor group for the customer price editor: the vendor's id and name, plus a margin.
 * Changing the margin copies it to every item in PriceList and recalculates each item's rate. The
 * editor creates each instance with a VendorItemsModel and the grouped items.
 */
using System.Collections.Generic;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Quoting.ViewModels.CustomerPrice
{
    /// <summary>
    /// Margin starts as null; the view model writes it only through
    /// SetProperty on the model.
    /// </summary>
    public class VendorItemsModel
    {
        public VendorItemsModel(long? vendorId, string vendorName)
        {
            VendorId = vendorId;
            VendorName = vendorName;
        }

        public long? VendorId { get; }
        public string VendorName { get; }
        public decimal? Margin { get; set; }
    }

    public class VendorItemsModelViewModel : EditViewModel<VendorItemsModel>
    {
        public VendorItemsModelViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public string VendorName
        {
            get => Model.VendorName;
            set => SetProperty(() => VendorName, () => Model.VendorName, Model, value);
        }
        public long? VendorId
        {
            get => Model.VendorId;
            set => SetProperty(() => VendorId, () => Model.VendorId, Model, value);
        }
        public decimal? Margin
        {
            get => Model.Margin;
            set
            {
                // Changes propagate only when the value really changed and PriceList has been
                // assigned. Before that, the margin is only stored.
                if(SetProperty(() => Margin, () => Model.Margin, Model, value) && PriceList != null)
                {
                    foreach(var itemVendor in PriceList)
                    {
                        itemVendor.Margin = value;
                        // The item's Margin setter already recalculates on a change. This call
                        // also refreshes items whose margin already equalled the new value.
                        itemVendor.RecalculateRate();
                    }
                }
            }
        }
        /// <summary>
        /// Filled by the editor with references to the same item view models as in Items, so a
        /// vendor margin change shows in the editor's item grid.
        /// </summary>
        public List<CustomerPriceListItemViewModel> PriceList { get; internal set; }
    }
}
