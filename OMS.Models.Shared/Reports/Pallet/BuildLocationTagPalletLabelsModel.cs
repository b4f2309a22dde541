/*
 * Request to print location tag pallet labels for ship orders, with tag name, box count, note,
 * copies per box and label size.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.Pallet
{
    public class BuildLocationTagPalletLabelsModel
    {
        /// <summary>
        /// Starts as an empty list, so it is never null unless a caller assigns null.
        /// </summary>
        public IList<long> ShipOrderIds { get; set; } = new List<long>();

        public string LocationTagName { get; set; }

        public decimal? LocationTagBoxes { get; set; }

        public string LocationTagNote { get; set; }

        public int? CopiesPerBox { get; set; }

        public int? LabelSize { get; set; }
    }
}
