/*
 * Vendor quote line that adds an item id, nullable special rates, notes, tags and descriptions,
 * and implements the notes, description and tag interfaces.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;
using System.Collections.Generic;

namespace OMS.Quoting.Models.VendorQuote.Base
{
    public class VendorQuoteItemBaseDto : QuoteItemBaseDto, ITargetNotes, ITargetOrderDescription, IHaveOrderTags
    {
        public long ItemId { get; set; }

        public decimal? SpecialRate { get; set; }

        /// <summary>
        /// Both special rates are nullable and independent here; no conversion between them is
        /// done.
        /// </summary>
        public decimal? SpecialRateDefaultUOM { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        /// <summary>
        /// Collections are not initialised and stay null unless assigned.
        /// </summary>
        public IList<OrderTagDto> Tags { get; set; }
        public IList<OrderDescriptionDto> Descriptions { get; set; }
    }
}
