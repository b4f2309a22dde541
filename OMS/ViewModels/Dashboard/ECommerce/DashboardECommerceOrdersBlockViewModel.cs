using System.Collections.Generic;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.Dashboard.ECommerce;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Dashboard.ECommerce
{
    /// <summary>
    /// Defines the <see cref="DashboardECommerceOrdersBlockViewModel" />
    /// </summary>
    public class DashboardECommerceOrdersBlockViewModel : BaseViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardECommerceOrdersBlockViewModel"/> class.
        /// </summary>
        /// <param name="navigationManager">The navigationManager<see cref="NavigationManager"/></param>
        /// <param name="messenger">The messenger<see cref="Messenger"/></param>
        /// <param name="viewParams">The viewParams<see cref="ViewParams"/></param>
        public DashboardECommerceOrdersBlockViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the Items.
        /// </summary>
        public IList<DashboardECommerceOrdersSummaryModel> Items { get; set; }

        /// <summary>
        /// Order counts of the channel per state, each summed over the summary's date ranges; the
        /// Ltl ones count LTL orders.
        /// </summary>
        public int NoStock { get; set; }
        public int NoStockLtl { get; set; }
        public int Canceled { get; set; }
        public int CanceledLtl { get; set; }
        public int ReadyToShip { get; set; }
        public int ReadyToShipLtl { get; set; }
        public int Shipped { get; set; }
        public int ShippedLtl { get; set; }
        public int ActiveOrders { get; set; }
        public int ActiveOrdersLtl { get; set; }


        #endregion

        #region Method

        /// <summary>
        /// The Map
        /// </summary>
        /// <param name="items">The items<see cref="IList{DashboardECommerceOrdersSummaryModel}"/></param>
        public void Map(IList<DashboardECommerceOrdersSummaryModel> items)
        {
            // The list is kept by reference, not copied, so later changes by the caller show
            // through here. A null argument leaves Items null, and nothing in this method raises a
            // change notice.
            Items = items;
        }

        /// <summary>
        /// Active orders are those not yet shipped or canceled: the no-stock and the ready-to-ship
        /// counts set on the block.
        /// </summary>
        public int GetActiveOrders(bool isLtl = false)
        {
            return isLtl ? NoStockLtl + ReadyToShipLtl : NoStock + ReadyToShip;
        }
        #endregion
    }
}
