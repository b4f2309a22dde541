/*
 * Request shape carrying two lists of long ids that select which pick order progress data to load.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.PickOrder
{
    public class LoadPickOrderProgressRequestModel
    {
        public IList<long> PickOrderIds { get; set; }

        public IList<long> AwaitingPOVendorIds { get; set; }
    }
}
