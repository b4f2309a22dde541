/*
 * Holds two lists of name and count pairs, one for current info and one for previous info.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard.BlockModels;

public class SaleOrderStatsModel
{
    public IList<KeyValuePair<string, int>> CurrentInfo { get; set; }
    public IList<KeyValuePair<string, int>> PreviousInfo { get; set; }
}
