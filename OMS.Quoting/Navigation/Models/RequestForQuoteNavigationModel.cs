/*
 * Arguments for opening the request-for-quote window. Items are gathered through AddItem into a
 * private list created in the constructor. The Items and ItemIds properties each build a new array
 * from that list on every read.
 */
using OMS.Models.Shared.Base;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Models;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Quoting.Navigation.Models
{
    public class RequestForQuoteNavigationModel
    {
        #region Fields

        private readonly List<QuoteItemNavigationModel> _itemNavigationModels;

        #endregion

        #region Constructors

        public RequestForQuoteNavigationModel()
        {
            _itemNavigationModels = new List<QuoteItemNavigationModel>();
        }

        #endregion

        #region Properties

        public long? SaleOrderId { get; set; }

        public long? TruckTypeId { get; set; }

        public NameDto TruckType { get; set; }

        public OrderDateModel RequestedDeliveryDate { get; set; }

        public string ShippingAddress { get; set; }

        public TenderOrderType QuoteRequestType { get; set; }


        /// <summary>
        /// Because ToArray copies, changing the returned array does not change the list; AddItem is
        /// the only way to add items.
        /// </summary>
        public QuoteItemNavigationModel[] Items => _itemNavigationModels.ToArray();

        public long? VendorId { get; set; }

        public bool OpenFromVendorEdit { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// There is no duplicate check, so adding the same item twice yields its ItemId twice in
        /// ItemIds.
        /// </summary>
        public void AddItem(QuoteItemNavigationModel model)
        {
            _itemNavigationModels.Add(model);
        }

        public long[] ItemIds => _itemNavigationModels.Select(c => c.ItemId).ToArray();

        #endregion
    }
}
