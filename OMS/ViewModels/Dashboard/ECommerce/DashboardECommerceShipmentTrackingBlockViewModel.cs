using MireDex.Client.Utils;
using OMS.Models.Schedule;
using OMS.Models.Shared.Dashboard.ECommerce;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dashboard.ECommerce
{
    /// <summary>
    /// Defines the <see cref="DashboardECommerceShipmentTrackingBlockViewModel" />
    /// </summary>
    public class DashboardECommerceShipmentTrackingBlockViewModel : BaseViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardECommerceShipmentTrackingBlockViewModel"/> class.
        /// </summary>
        /// <param name="navigationManager">The navigationManager<see cref="NavigationManager"/></param>
        /// <param name="messenger">The messenger<see cref="Messenger"/></param>
        /// <param name="viewParams">The viewParams<see cref="ViewParams"/></param>
        public DashboardECommerceShipmentTrackingBlockViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }
        #endregion

        #region Data

        /// <summary>
        /// Each count has a day and a week field, and the properties below only read them. They
        /// stay null until Map runs, and a null count from the model stays null.
        /// </summary>
        private decimal? _infoReceivedDay;
        private decimal? _infoReceivedWeek;
        private decimal? _inTransitDay;
        private decimal? _inTransitWeek;
        private decimal? _delayedDay;
        private decimal? _delayedWeek;
        private decimal? _deliveredDay;
        private decimal? _deliveredWeek;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the InfoReceivedDay.
        /// </summary>
        public decimal? InfoReceivedDay => _infoReceivedDay;

        /// <summary>
        /// Gets the InfoReceivedWeek.
        /// </summary>
        public decimal? InfoReceivedWeek => _infoReceivedWeek;

        /// <summary>
        /// Gets the InTransitDay.
        /// </summary>
        public decimal? InTransitDay => _inTransitDay;

        /// <summary>
        /// Gets the InTransitWeek.
        /// </summary>
        public decimal? InTransitWeek => _inTransitWeek;

        /// <summary>
        /// Gets the DelayedDay.
        /// </summary>
        public decimal? DelayedDay => _delayedDay;

        /// <summary>
        /// Gets the DelayedWeek.
        /// </summary>
        public decimal? DelayedWeek => _delayedWeek;

        /// <summary>
        /// Gets the DeliveredDay.
        /// </summary>
        public decimal? DeliveredDay => _deliveredDay;

        /// <summary>
        /// Gets the DeliveredWeek.
        /// </summary>
        public decimal? DeliveredWeek => _deliveredWeek;
        #endregion

        #region Method

        /// <summary>
        /// The Map
        /// </summary>
        /// <param name="model">The model<see cref="DashboardECommerceShipmentTrackingInfo"/></param>
        public void Map(DashboardECommerceShipmentTrackingInfo model)
        {
            // All eight fields are copied from one model, so the day and week figures always come
            // from the same snapshot. This method raises no property change notice, so the block
            // must be refreshed elsewhere once it is mapped. A null model throws before any field
            // changes.
            _infoReceivedDay = model.InfoReceivedDay;
            _infoReceivedWeek = model.InfoReceivedWeek;
            _inTransitDay = model.InTransitDay;
            _inTransitWeek = model.InTransitWeek;
            _delayedDay = model.DelayedDay;
            _delayedWeek = model.DelayedWeek;
            _deliveredDay = model.DeliveredDay;
            _deliveredWeek = model.DeliveredWeek;
        }
        #endregion
    }
}
