using System.Collections.Generic;
using MireDex.Client.Utils;
using OMS.Models.Shared.Dashboard.ECommerce;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dashboard.ECommerce
{
    /// <summary>
    /// Defines the <see cref="DashboardECommerceSalesBlockViewModel" />
    /// </summary>
    public class DashboardECommerceSalesBlockViewModel : BaseViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardECommerceSalesBlockViewModel"/> class.
        /// </summary>
        /// <param name="navigationManager">The navigationManager<see cref="NavigationManager"/></param>
        /// <param name="messenger">The messenger<see cref="Messenger"/></param>
        /// <param name="viewParams">The viewParams<see cref="ViewParams"/></param>
        public DashboardECommerceSalesBlockViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Items.
        /// </summary>
        public IList<DashboardECommerceSalesItemsModel> Items { get; set; }

        /// <summary>
        /// Net sales of the channel seen per period.
        /// </summary>
        public decimal NetSeenToday { get; set; }
        public decimal NetSeenYesterday { get; set; }
        public decimal NetSeenThisWeek { get; set; }
        public decimal NetSeenLastWeek { get; set; }
        public decimal NetSeenThisMonth { get; set; }
        public decimal NetSeenLastMonth { get; set; }
        public decimal NetSeenThisYear { get; set; }
        public decimal NetSeenLastYear { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// The Map
        /// </summary>
        /// <param name="model">The model<see cref="DashboardECommerceSalesModel"/></param>
        public void Map(DashboardECommerceSalesModel model)
        {
            // Throws if model is null. Only the Items list is kept, and it is kept by reference.
            // Nothing in this method raises a change notice, so a bound view sees the new list
            // only when notified elsewhere.
            Items = model.Items;
        }

        #endregion
    }
}
