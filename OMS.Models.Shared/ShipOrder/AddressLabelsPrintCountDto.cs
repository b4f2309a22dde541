using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder
{
    // How many address labels of the given ship orders were printed already, and for which orders.
    public class AddressLabelsPrintCountDto
    {
        public int PrintedLabelsCount { get; set; }

        public IList<string> ShipOrderNumbers { get; set; }
    }
}
