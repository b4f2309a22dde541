/*
 * Print request for ship order pallet reports: a list of ids and a labels count.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.Pallet;

public class ShipOrderPalletReportPrintModel
{
    public IList<long> Ids { get; set; }

    public int LabelsCount { get; set; }
}
