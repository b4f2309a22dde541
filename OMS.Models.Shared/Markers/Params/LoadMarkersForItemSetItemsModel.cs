/*
 * Request shape that pairs one marker id with a list of item set item ids.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Markers.Params;

public class LoadMarkersForItemSetItemsModel
{
    public long MarkerId { get; set; }
    
    public IList<long> ItemSetItemIds { get; set; }
}
