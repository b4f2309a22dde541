/*
 * Opens every checked report row that has an Id as a transaction, sending all of them in one call
 * to the navigation manager.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.Reports.ReceivingByVendorDetailReport
{
    public partial class ReceivingByVendorDetailReportViewModel
    {
        public void OpenOrder(NameDto item)
        {
            IEnumerable<ReceivingByVendorDetailReportItemViewModel> selectedOrders = Items.Where(x => x.Selected && x.Id.HasValue);

            // The item argument is not read; the rows come from the Selected flags on Items.
            NavigationManager.EditTransaction(selectedOrders.Select(x => new IdEntityTypeDto{Id = x.Id.Value, BusinessObjectType = x.OrderType}).ToList());
        }
    }
}
