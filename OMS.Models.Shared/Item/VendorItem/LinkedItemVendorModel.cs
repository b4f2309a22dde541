/*
 * A vendor link for one item, extending LinkedVendorModel. It holds a nullable link id and create
 * date, the item id, a custom description, notes, current and last vendor cost, a manufacturing
 * SKU, preferred and unassign-request flags, and a discount.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.VendorItem;
using OMS.UnitOfMeasure.Models.Item;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Item.VendorItem
{
    public class LinkedItemVendorModel : LinkedVendorModel, IUomLinkedItemVendor
    {
        public long? Id { get; set; }
        public DateTime? CreateDate { get; set; }
        public long ItemId { get; set; }
        public string CustomDescription { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        public decimal? ItemVendorCost { get; set; }
        public decimal? ItemVendorLastCost { get; set; }
        public string ManufacturingSku { get; set; }
        public bool Preferred { get; set; }
        public bool RequestedToBeUnassigned { get; set; }
        public decimal? Discount { get; set; }
        /// <summary>
        /// Newtonsoft skips UnitOfMeasureId, so it stays null after deserialization until code sets
        /// it.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
    }
}
