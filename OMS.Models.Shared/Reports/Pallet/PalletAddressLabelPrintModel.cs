/*
 * Request to print pallet address labels. It carries a PalletAddressInfoDto, lists of pallet ids,
 * ship order ids and context ship order ids, a count, an optional size and an only-not-printed
 * flag.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;

namespace OMS.Models.Shared.Reports.Pallet;

public class PalletAddressLabelPrintModel
{
    public PalletAddressInfoDto PalletInfo { get; set; }

    public IList<long> PalletIds { get; set; }

    public IList<long> ShipOrderIds { get; set; }

    public IList<long> ContextShipOrderIds { get; set; }

    public int LabelsCount { get; set; }

    public int? LabelSize { get; set; }

    public bool OnlyNotPrinted { get; set; }
}
