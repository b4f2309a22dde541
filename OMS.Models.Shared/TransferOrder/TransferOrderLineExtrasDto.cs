using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// A unit price without and with tax.
    /// </summary>
    public class UnitPriceDto
    {
        public decimal? NetAmount { get; set; }

        public decimal? GrossAmount { get; set; }
    }

    /// <summary>
    /// What an input on an order line is logged as: the document it was made on and the kind of
    /// document.
    /// </summary>
    public class InputLogEventDto
    {
        public long? OrderId { get; set; }

        public string EntityType { get; set; }

        public string EventType { get; set; }

        public DateTime Date { get; set; }
    }

    /// <summary>
    /// A supplier an item can be bought from.
    /// </summary>
    public class SupplierDto : NameDto
    {
    }

    /// <summary>
    /// A value of a dynamic dictionary on an item or order line (a warranty, a marker, ...).
    /// </summary>
    public class ItemDynamicDictionaryDto : BaseDto
    {
        public long? DynamicDictionaryId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
