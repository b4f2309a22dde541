using System;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Helpers;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.ItemShippingOrder.Edit
{
    /// <summary>
    /// Specifies view model for the document footer details of an item shipping order.
    /// </summary>
    public class ItemShippingOrderGroupFooterItemViewModel : ItemShippingOrderItemViewModel, IGroupFooterItem
    {
        public ItemShippingOrderGroupFooterItemViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationExplorer navigationExplorer, Messenger messenger, NavigationManager navigationManager,
            ItemShippingOrderService itemShippingOrderService, ItemService itemService, UnitOfMeasureService unitOfMeasureService, MessageDialog messageDialog, VendorItemsService vendorItemsService)
            : base(validationManager, viewParams, navigationExplorer, messenger, navigationManager, itemService, unitOfMeasureService, itemShippingOrderService, messageDialog, vendorItemsService)
        {
        }

        /// <summary>
        /// Groups the footer with its lines on the client, including when GroupId is still null.
        /// </summary>
        public Guid TempGroupId { get; set; }

        /// <summary>
        /// Null until the group has been saved.
        /// </summary>
        public long? GroupId { get => Model.GroupId; set => Model.GroupId = value; }
        long? IGroupFooterItem.GroupId { get => Model.GroupId; set => Model.GroupId = value; }

        public bool IsHidden { get => _isHidden; set { _isHidden = value; OnPropertyChanged(() => IsHidden); } }
        bool IGroupFooterItem.IsHidden { get => _isHidden; set { _isHidden = value; OnPropertyChanged(() => IsHidden); } }

        /// <summary>
        /// Plain auto-property, so setting it skips any per-line logic the base property runs; only
        /// this value is edited on the footer.
        /// </summary>
        public override decimal? ShippedQty { get; set; }

        private bool _isHidden;

        protected override void UpdateTotal()
        {
            //Because in the shipping order in the footer(summary) can only be updated the shipped qty And there isn't Item Group Discount / Bonus / etc..., the update of Totals is unnecessary.
        }
    }
}
